using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Enable states (ChartObjEnable). ENABLE_NOBUILD lays an object out without painting it.
	/// </summary>
	public static class RTGraphObj
	{
		public const int DISABLE = ChartObj.NO, ENABLE = ChartObj.ENABLED, ENABLE_NOBUILD = 2;
	}
}
