/*
 * Event data for a truncation of a process variable's dataset. It holds the variable, its dataset
 * after truncation, and the points that were cut off. Copy and the constructor store references
 * only, so the datasets are shared with whoever raised the event.
 */
using System;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    public partial class RTDatasetTruncateArgs: EventArgs
    {
    
        internal RTProcessVar processVar;
        internal TimeSimpleDataset processVarDataset;
        internal TimeSimpleDataset discardedData;

        private void InitDefaults()
        {
        }

        /// <summary>
        /// An incoming code other than NOERROR is returned unchanged. Otherwise the fields are
        /// tested in the order dataset, variable, discarded data, and any null gives the same code
        /// 2020, so a caller cannot tell which one was missing.
        /// </summary>
        public int ErrorCheck(int nerror)
        {
            int errorval = ChartConstants.NOERROR;

            // A missing field sets nerror, which is returned.
            if (nerror == ChartConstants.NOERROR)
            {
                if(processVarDataset==null)
                    nerror=2020;
                else if(processVar==null)
                    nerror=2020;
                else if(discardedData==null)
                    nerror=2020;
            }

            return (nerror);
        }

        /// <summary>
        /// References are copied, so both objects then share the same variable and dataset
        /// instances. A null source leaves this object untouched.
        /// </summary>
        public void Copy(RTDatasetTruncateArgs source)
        {
            if (source != null)
            {
                processVar=source.processVar;
                processVarDataset=source.processVarDataset;
                discardedData=source.discardedData;
            }
        }

        /// <summary>
        /// No argument is checked here, so nulls are accepted and only show up later when
        /// ErrorCheck is called.
        /// </summary>
        public RTDatasetTruncateArgs(RTProcessVar pv, TimeSimpleDataset currentdataset,TimeSimpleDataset discardeddata)
        {
            processVarDataset=currentdataset;
            processVar=pv;
            discardedData=discardeddata;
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

        public TimeSimpleDataset DiscardedData
        {
            get { return discardedData; }
            set { discardedData = value; }
        }
    }

}
