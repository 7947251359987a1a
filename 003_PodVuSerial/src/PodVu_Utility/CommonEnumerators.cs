/*
 * Declares two enums, a get/set action and device states, in separate namespaces.
 */
namespace PodVu_Utility
{
	public enum ActionE {Set, Get}
}

namespace ralviVo.PodVu_Utility
{
    public enum DeviceState { ComPort, USBPort, AnalysisMode, Quit}
}
