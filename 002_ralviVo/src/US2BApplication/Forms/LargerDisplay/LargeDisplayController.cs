/*
 * Drives a separate large-readout window. StartDisplay builds one Val per channel and opens the
 * DVM form. UpdateValues(Update_packet) copies readings, units and decimal places into those Vals
 * and marks them dirty, and a 200 ms timer tells the form to redraw only when something changed.
 * The title is reworded whenever the packet's sampling or monitoring flags differ from the stored
 * ones. Calling StartDisplay while the window is open closes it instead, and the form's FormClosed
 * event clears the window reference so Showing then reports false. Update_packet and
 * Update_channel carry one batch of channel readings into UpdateValues.
 */
using static US2BApplication.Forms.LargerDisplay.DVMDrawer;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace US2BApplication.Forms.LargerDisplay
{
    public class LargeDisplayController
    {
        Random Rand = new Random(DateTime.Now.Millisecond);
        List<Val> Chans = new List<Val>();
        bool mSampling;
        bool mMontior;
        /// <summary>
        /// Dirty flag set by every state change and cleared by the private UpdateValues after the
        /// form is told to redraw; it starts true so the first tick draws.
        /// </summary>
        bool mHasSomeThingChaned = true;
        private DVM DVMWindow = null;
        private Timer redrawTimer;
        PodVuMainForm mParent;
        public LargeDisplayController(PodVuMainForm parent)
        {
            mSampling = false;
            mMontior = false;
            mParent = parent;
            mHasSomeThingChaned = true;
        }
        public bool Showing()
        {
            return DVMWindow != null;
        }
        public void UpdateTitle()
        {
            // Runs on the parent form's thread through Invoke, so callers on other threads can
            // change the title; the three titles cover not sampling, sampling, and sampling with
            // monitoring.
            mParent.Invoke(
                          new EventHandler(
                              delegate
                              {
                                  if (!mSampling)
                                  {
                                      DVMWindow.UpdateTitle("DVM - Not Sampling");
                                  }
                                  else
                                  {
                                      if (!mMontior)
                                      {
                                          DVMWindow.UpdateTitle("DVM - Sampling");
                                      }
                                      else
                                      {
                                          DVMWindow.UpdateTitle("DVM - Monitoring");
                                      }
                                  }
                              }
                          )
                      );
        }
        public void UpdateValues(Update_packet values)
        {
            mHasSomeThingChaned = true;
            // The title is redrawn only when either flag actually changes, not on every packet.
            if ((values.Sampling() != mSampling) || (mMontior != values.Montior()))
            {
                mSampling = values.Sampling();
                mMontior = values.Montior();
                UpdateTitle();
            }
            foreach (Update_channel uchan in values.GetChannelList())
            {
                // Readings for channel indexes at or beyond the current channel count are dropped,
                // e.g. index 4 when there are four Vals.
                if (uchan.mChannel < Chans.Count)
                {
                    Chans[uchan.mChannel].Value = uchan.mValue;
                    Chans[uchan.mChannel].Units = uchan.mUnit == null ? "" : uchan.mUnit;
                    // Infinite readings get zero decimal places because they cannot be converted
                    // to decimal.
                    if (double.IsInfinity(uchan.mValue))
                        Chans[uchan.mChannel].DP = 0;
                    else
                    {
                        try
                        {
                            // The decimal places come from the decimal's scale: element 3 of
                            // GetBits is the flags word, and its third byte (bits 16 to 23 on
                            // little-endian hosts) holds the scale, so 1.25 gives 2. A NaN or
                            // out-of-range value throws on conversion and falls back to 2.
                            decimal d = (decimal)uchan.mValue;
                            int aa = decimal.GetBits(d)[3];
                            byte[] bb = BitConverter.GetBytes(aa);
                            // get dp
                            int dp = (int)bb[2];
                            Chans[uchan.mChannel].DP = dp;
                        }
                        catch
                        {
                            Chans[uchan.mChannel].DP = 2;
                        }
                    }
                }
            }
        }
        public void Close()
        {
            if (DVMWindow != null)
            {
                redrawTimer.Stop();
                DVMWindow.Close();
            }
        }
        /// <summary>
        /// Toggles the window: an open one is closed and nothing else happens; the reference is
        /// cleared later by DVMClosed.
        /// </summary>
        public void StartDisplay(int channelCount, Icon icon, StartClicked_callBack callBack)
        {
            mHasSomeThingChaned = true;
            if (DVMWindow != null)
            {
                redrawTimer.Stop();
                DVMWindow.Close();
                return;
            }
            redrawTimer = new Timer();
            redrawTimer.Interval = 200;
            redrawTimer.Tick += new EventHandler(this.redrawTimer_Tick);
            Chans.Clear();
            // Each Val is constructed with 1 to channelCount, while packets address the list by
            // index from 0.
            for (int i = 1; i <= channelCount; i++)
            {
                Chans.Add(new Val(i) { DP = 2, Units = "" });
            }
            DVMWindow = new DVM(Chans, icon, callBack);
            DVMWindow.Show();
            DVMWindow.FormClosed += new FormClosedEventHandler(DVMClosed);
            // Forces an immediate draw, since the flag was set above, before the timer takes over.
            UpdateValues();
            redrawTimer.Start();
        }
        /// <summary>
        /// Refills the same list instance for a new channel count and hands it to the open window;
        /// the timer is stopped during the rebuild and restarted after a forced draw. Does nothing
        /// when no window is open.
        /// </summary>
        public void UpdateDisplay(int channelCount)
        {
            mHasSomeThingChaned = true;
            if (DVMWindow == null)
                return;
            redrawTimer.Stop();
            Chans.Clear();
            for (int i = 1; i <= channelCount; i++)
            {
                Chans.Add(new Val(i) { DP = 2, Units = "" });
            }
            DVMWindow.UpdateChans(Chans);
            UpdateValues();
            redrawTimer.Start();
        }
        /// <summary>
        /// Called on every 200 ms tick; skipping unchanged states avoids asking the form to redraw
        /// five times a second for nothing.
        /// </summary>
        private void UpdateValues()
        {
            if (!mHasSomeThingChaned)
                return;
            if (DVMWindow == null)
                return;
            DVMWindow.ValuesUpdated();
            mHasSomeThingChaned = false;
        }
        private void redrawTimer_Tick(object sender, EventArgs e)
        {
            UpdateValues();
        }
        private void DVMClosed(Object sender, FormClosedEventArgs e)
        {
            // Lets Showing report false and lets the next StartDisplay open a fresh window.
            DVMWindow = null;
        }
    }
    // These classes are to enable the main display.

    public class Update_channel
    {
        public double mValue;
        public string mUnit;
        public int mChannel;
        public string mName;

        public Update_channel(int chan, string unit, double value, string name)
        {
            mValue = value;
            mUnit = unit;
            mChannel = chan;
            mName = name;
        }
    }
    public class Update_packet
    {
        List<Update_channel> channels = new List<Update_channel>();
        TimeSpan mTimeSpan;
        bool mSampling;
        bool mMontior;
        public Update_packet(TimeSpan time, bool sampling, bool montior)
        {
            mTimeSpan = time;
            mSampling = sampling;
            mMontior = montior;
        }
        public bool Sampling()
        {
            return mSampling;
        }
        public bool Montior()
        {
            return mMontior;
        }
        public void AddChannel(int channel, string unit, double value, string name)
        {
            channels.Add(new Update_channel(channel, unit, value, name));
        }
        /// <summary>
        /// Returns the packet's own list, not a copy.
        /// </summary>
        public List<Update_channel> GetChannelList()
        {
            return channels;
        }
    }
}
