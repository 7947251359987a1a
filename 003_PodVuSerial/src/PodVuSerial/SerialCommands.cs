using System.Collections.Generic;
using System.IO.Ports;
using System;
using System.Collections.Generic;
using PodVu_Utility;
using System.Windows.Forms;
using System.Globalization;
using SerialSharedNS;

namespace PodVuSerial {
     public abstract class SerialCommands: SerialTools {
        protected bool mLogMe = true;
        /// <summary>
        /// This is the expected number of reply lines. LineCount() reports one less.
        /// </summary>
        protected int mLineCount2 = 2;
        /// <summary>
        /// This is the index of the token in the split reply line that holds the answer. It stays
        /// InValid unless a subclass sets it.
        /// </summary>
        protected int mResultArgument = InValid;
        protected string mCommand = "";

        /// <summary>
        /// The invariant number format keeps parsing and formatting independent of the machine's
        /// locale.
        /// </summary>
        public static System.Globalization.NumberFormatInfo cultureInfo = CultureInfo.InvariantCulture.NumberFormat;

        bool mHasCompleted = false;
        public bool HasCompleted() { return mHasCompleted; }
        public void Completed()
        {
            mHasCompleted = true;
        }

        public Mode mMode;
        protected bool mValideResult;
        protected bool mThrowAwayResults;
        public bool ThrowAwayResults() { return mThrowAwayResults; }

        protected List<string> mResult;
        protected List<string> mReceivedData;

        protected SerialCommands() { }

        /// <summary>
        /// This returns false if SetResult was never given data or the index has no line. Otherwise
        /// it rebuilds mResult from that line.
        /// </summary>
        protected bool ProcessReplyBase(int index)
        {
            if (!mValideResult) return false;

            try {
                mResult = new List<string>();
                string line = mReceivedData[index];
                // Empty pieces are dropped, so runs of spaces collapse. For example, "a  b c 1.5"
                // becomes a, b, c and 1.5, and index 3 gives "1.5".
                string[] messageSegment = line.Split(' ');
                if(messageSegment.Length > 0) { 
                    foreach(string s in messageSegment) { 
                        if(s.Length > 0) { 
                            mResult.Add(s);
                        }
                    }
                }
			}
			catch {
                return false; // get out so we see pass or fail
            }

			return true;
        }

        protected virtual SampleArray GetSampleArray(int index) {
            AssertError("SerialCommands::GetSampleArray");
            return null;
        }

        protected virtual bool GetBool(int index)
		{
			try {
                return Convert.ToBoolean(mResult[index],cultureInfo);
			} catch {
				AssertError("GetBool");
			}
			return false;
		}


        /// <summary>
        /// An out-of-range index or a non-numeric token is caught and reported as InValid (-9999).
        /// </summary>
        protected virtual int GetInt(int index)
        {
            try {
                return Convert.ToInt32(mResult[index],cultureInfo);
            } catch {
                AssertError("GetInt");
            }
            return InValid;
		}

        protected double GetDouble(int index)
        {
            try {
                return Convert.ToDouble(mResult[index],cultureInfo);
            } catch {
                AssertError("GetDouble");
            }
            return InValid;
		}

		protected string GetString(int index)
		{
			try {
                return mResult[index];
			} catch {
				AssertError("GetString");
			}
            return "";
		}



		/// <summary>
		/// Null input marks the result invalid, so later ProcessReply calls return their failure
		/// values. The list itself is kept as given.
		/// </summary>
		public void SetResult(List<string> inputData)
		{
			if(inputData == null) {
				AssertError("SetResult was NULL");
                mValideResult = false;
				return;
			}
			mValideResult = true;
			mReceivedData = inputData;
		}

        public int ProcessReplyBool()
        {
            bool rtn = ProcessReplyBase(EchoReply);
            if(rtn)
                return GetInt(mResultArgument);
            return InValid;
        }

        public int ProcessReplyInt()
        {                        
            bool rtn = ProcessReplyBase(EchoReply);
            if (rtn) 
                return GetInt(mResultArgument);
            return InValid;
        }

        public float ProcessReplyFloat()
        {
            bool rtn = ProcessReplyBase(LineCount()-1);
            if(rtn) 
                return (float)GetDouble(mResultArgument);
            return InValid;
        }

        public double ProcessReplyDouble()
        {
            bool rtn = ProcessReplyBase(LineCount()-1);
            if(rtn) 
                return GetDouble(mResultArgument);
            return InValid;
        }


        public bool ProcessReplyBoolean()
		{
			bool rtn = ProcessReplyBase(EchoReply);
            if(rtn) 
                return GetBool(mResultArgument);
            return false;
		}

		public string ProcessReplyString()
		{
			bool rtn = ProcessReplyBase(EchoReply);
			if(rtn) 
                return GetString(mResultArgument);
			return "";
		}

		public List<string> GetRawString()
		{
			return mReceivedData;
		}

		public SampleArray ProcessReplyRecord()
		{
			bool rtn = ProcessReplyBase(EchoReply);
			if(rtn) { 
				return GetSampleArray(mResultArgument);
			}
			return null;
		}

		public void SetValue()
        {
            mMode = Mode.SetInfo;
		}

		public void GetValue()
        {
            mMode = Mode.GetInfo;
		}

		/// <summary>
		/// Prompt sets mLineCount2 to 0, so this returns -1 there.
		/// </summary>
		public int LineCount() { return mLineCount2 - 1; }
        public bool LogMe()
        {
            return mLogMe;
        }

        public virtual string GetNewState() { AssertError("::GetNewState - This should never be called"); return ""; }

        /// <summary>
        /// Subclasses replace these. Device commands send mCommand bare, and channel commands add
        /// the "channel N" part.
        /// </summary>
        public virtual string GetCommand() { return "get " + mCommand;  }

        public virtual string SetCommand() { return "set " + mCommand + " " + GetNewState(); }
	}

}
