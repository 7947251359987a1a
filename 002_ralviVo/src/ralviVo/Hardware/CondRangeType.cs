/*
 * Six range values, numbered 0 to 5, from R200MS down to R2US.
 */
namespace ralviVo.Hardware
{

	public enum CondRangeType
	{
		R200MS = 0,
		R20MS = 1,
		R2MS = 2,
		R200US = 3,
		R20US = 4,
		R2US = 5
	}

}
