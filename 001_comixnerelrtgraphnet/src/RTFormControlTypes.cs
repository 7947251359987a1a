namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Control types of the form controls, the codes RTFormControl.GetControlType returns.
	/// </summary>
	public enum RTFormControlTypes
	{
		RT_FORM_CONTROLS_NULL = 5500, RT_FORM_CONTROLS_TRACK_BAR = 5501, RT_FORM_CONTROLS_H_SCROLL_BAR = 5502, RT_FORM_CONTROLS_V_SCROLL_BAR = 5503,
		RT_FORM_CONTROLS_BUTTON = 5504, RT_FORM_CONTROLS_RADIO_BUTTON = 5505, RT_FORM_CONTROLS_RT_BUTTON = 5506, RT_FORM_CONTROLS_RT_TRACK_BAR = 5507
	}
}
