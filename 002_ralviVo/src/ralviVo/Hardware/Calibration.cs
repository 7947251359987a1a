/*
 * Holds one sensor calibration: a linear slope and offset plus the paired point arrays V and U,
 * with a readable summary and a copy routine.
 */
namespace ralviVo.Hardware
{
    public class Calibration
    {
        public int CalPointCount;
        public double Slope;
        public double Offset;
        public string Unit;
        public double[] V;
        public double[] U;

        /// <summary>
        /// Returns a string version of the Calibration
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lists the first CalPointCount pairs as V=U, so both arrays need at least that many
            // entries. For example, V={1,2}, U={10,20}, slope 0.5, offset 1 and unit mM give "2
            // points (1=10,2=20), slope=0.5 mM/nA, offset=1 mM"; zero points omit the brackets.
            string Pt = null;
            for (int i = 0; i < CalPointCount; i++)
            {
                Pt = string.Format("{0}{1}={2},", Pt, V[i], U[i]);
            }
            if (Pt != null) Pt = string.Format(" ({0})", Pt.TrimEnd(','));
            return string.Format("{0} points{1}, slope={2} {4}/nA, offset={3} {4}", CalPointCount, Pt, Slope, Offset, Unit);
        }

        /// <summary>
        /// Copies this calibration to a new structure
        /// </summary>
        /// <param name="newCa">Copy to the given address.</param>
        public void DeepCopy(ref Calibration newCa)
        {
            // Writes into the caller's existing object, which must not be null; each array is
            // copied whole at its own length, so the copy shares no array with this one.
            newCa.CalPointCount = CalPointCount;
            newCa.Slope = Slope;
            newCa.Offset = Offset;
            newCa.Unit = Unit;
            if (V == null)
                newCa.V = null;
            else
            {
                newCa.V = new double[V.Length];
                for (int i = 0; i < V.Length; i++)
                {
                    newCa.V[i] = V[i];
                }
            }
            if (U == null)
                newCa.U = null;
            else
            {
                newCa.U = new double[U.Length];
                for (int i = 0; i < U.Length; i++)
                {
                    newCa.U[i] = U[i];
                }
            }
        }
    }
}
