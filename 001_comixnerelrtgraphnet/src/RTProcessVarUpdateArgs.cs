/*
 * Event data for one update of a process variable. It carries the variable, its dataset, and the
 * timestamp and value of the new sample. Variable and dataset are held by reference, while
 * timestamp and value are plain copies.
 */
using System;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    public partial class RTProcessVarUpdateArgs : EventArgs
    {
        internal RTProcessVar processVar;
        internal TimeSimpleDataset processVarDataset;
        internal double timeStamp;
        internal double currentValue;

        private void InitDefaults()
        {
        }

        /// <summary>
        /// An incoming code other than NOERROR is returned unchanged. The dataset is tested before
        /// the variable, and either one missing gives the same code 2020.
        /// </summary>
        public int ErrorCheck(int nerror)
        {
            int errorval = ChartConstants.NOERROR;

            // Only the dataset and the variable are checked.
            if (nerror == ChartConstants.NOERROR)
            {
                if (processVarDataset == null)
                    nerror = 2020;
                else if (processVar == null)
                    nerror = 2020;
            }

            return (nerror);
        }

        /// <summary>
        /// Variable and dataset references become shared with the source, while timestamp and value
        /// are copied. A null source changes nothing.
        /// </summary>
        public void Copy(RTProcessVarUpdateArgs source)
        {
            if (source != null)
            {
                processVar = source.processVar;
                processVarDataset = source.processVarDataset;
                timeStamp=source.timeStamp;
                currentValue=source.currentValue;
            }
        }

        /// <summary>
        /// Timestamp and value are stored as given and are not compared against the dataset's
        /// contents.
        /// </summary>
        public RTProcessVarUpdateArgs(RTProcessVar pv, TimeSimpleDataset currentdataset, double timestamp, double currentvalue)
        {
            processVarDataset = currentdataset;
            processVar = pv;
            timeStamp = timestamp;
            currentValue = currentvalue;
        }

        public RTProcessVar ProcessVar
        {
            get { return processVar; }
            set { processVar = value; }
        }


        public TimeSimpleDataset ProcessVarDataset
        {
            get { return processVarDataset; }
            set { processVarDataset = value; }
        }

        public double TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        public double CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

    }
}
