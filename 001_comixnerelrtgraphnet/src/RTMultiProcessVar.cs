/*
 * Groups several RTProcessVar objects under one tag and feeds them values together.
 * SetCurrentValue with a timestamp stores the previous timestamp and passes element i of the value
 * array to variable i. When auto-truncation is on and the first variable's dataset has reached the
 * maximum count, it truncates every variable to the minimum count and raises the group truncate
 * event. The other SetCurrentValue overloads turn a calendar into milliseconds and delegate to
 * that method. CurrentValue, PrevCurrentValue and GetGroupDataset collect per-variable data in
 * list order, taking x values from the first variable.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using com.ixnerel.chart2dnet;
using com.ixnerel.rtchart2dnet;

namespace com.ixnerel.rtgraphnet
{
public class RTMultiProcessVar: ChartObj
{
    #region Variables

    /// <summary>
    /// Backing delegate for the truncate event; the add and remove accessors are synchronized, so
    /// subscribing from several threads does not lose handlers.
    /// </summary>
    private RTGroupDatasetTruncateDelegate groupDatasetTruncateHandler;

    /// <summary>
    /// Holds RTProcessVar entries in insertion order; that order is the index used for value arrays
    /// and group columns.
    /// </summary>
    internal ArrayList processVarList= new ArrayList( 4 );
    internal String uniqueIdentifier= "";
    internal String tagName= "MPV01";
    internal String shortDescription= "";
    internal String detailedDescription= "";

    internal bool datasetEnableUpdate;

    /// <summary>
    /// Millisecond timestamps; prevTimeStamp holds the value timeStamp had before the latest
    /// SetCurrentValue.
    /// </summary>
    internal double timeStamp;
    internal double prevTimeStamp;

    /// <summary>
    /// With the defaults, once truncation is switched on, reaching 200 points in the first dataset
    /// triggers truncation with a minimum count of 100.
    /// </summary>
    private bool autoTruncateDataset= false;
    private int autoTruncateMaxCount= 200;
	private int autoTruncateMinCount= 100;
 
    #endregion
//-------------------------------------------------------------------------
    #region Events

    public event RTGroupDatasetTruncateDelegate RTGroupDatasetTruncateEventHandler
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { groupDatasetTruncateHandler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { groupDatasetTruncateHandler -= value; }
    }
    #endregion
//-------------------------------------------------------------------------
    #region  Constructors

    public RTMultiProcessVar()
    {
         InitDefaults();
    }
    /// <summary>
    /// A null array throws when Length is read; null elements are added as they are.
    /// </summary>
    public RTMultiProcessVar( String tagname, RTProcessVar[] processvars )
    {
         InitDefaults();
         tagName= tagname;
         for (int i= 0; i < processvars.Length; i++)
             AddProcessVar(processvars[i]);
    }
    #endregion
//-------------------------------------------------------------------------
    #region   Methods
    #region getter/setter methods
    
    #region Attributes
    public double[] CurrentValue
    {
        // Builds a new array of length Count; a null entry leaves 0.0 in its slot, so entries
        // [pvA, null] give {pvA.CurrentValue, 0}.
        get { 
       		RTProcessVar tpv;
       		double[] current= new double[processVarList.Count];
       		for(int i=0;i<processVarList.Count;i++)
       		{
           		tpv= GetProcessVar(i);
           		if(tpv != null)  			
           			current[i]= tpv.CurrentValue;
       		}
       		return current;
        }
     }
    public double TimeStamp
    {
        get { return timeStamp; }
    }
    public double PrevTimeStamp
    {
        get { return prevTimeStamp; }
     }
    public double[] PrevCurrentValue
    {
        get { 
       		RTProcessVar tpv;
       		double[] current= new double[processVarList.Count];
       		for(int i=0;i<processVarList.Count;i++)
       		{
           		tpv= GetProcessVar(i);
           		if(tpv != null)  			
           			current[i]= tpv.PrevCurrentValue;
       		}
       		return current;
        }
     }
    public String TagName
    {
        get { return tagName; }
        set { tagName= value; }
    }
    public String UniqueIdentifier
    {
        get { return uniqueIdentifier; }
        set { uniqueIdentifier= value; }
    }
    public String ShortDescription
    {
        get { return shortDescription; }
        set { shortDescription= value; }
     }
    public String DetailedDescription
    {
        get { return detailedDescription; }
        set { detailedDescription= value; }
     }
    public ArrayList ProcessVarList
    {
        // Returns the live list, so callers that add or remove items change the group itself.
        get { return processVarList; }
    }

    public bool DatasetEnableUpdate
    {
        // The value is pushed only to the variables present now; variables added later keep their
        // own setting.
        set { 
        	RTProcessVar c= null;
       		for(int i=0;i<processVarList.Count;i++)
       		{
           			c= ( RTProcessVar)processVarList[i];
           			if(c != null)
               			c.DatasetEnableUpdate= value;
       		}
        	datasetEnableUpdate= value;
        }
        get { return datasetEnableUpdate; }
    }
	public bool AutoTruncateDataset
	{
		get { return autoTruncateDataset; }
		set { autoTruncateDataset= value; }
	}
	public int AutoTruncateMaxCount
	{
		get { return autoTruncateMaxCount; }
		set { autoTruncateMaxCount= value; }
	}
	public int AutoTruncateMinCount
	{
		get { return autoTruncateMinCount; }
		set { autoTruncateMinCount= value; }
	}
  	public int Count
   	{
   		get { return processVarList.Count; }
   	}

  	//Indexer for the process variables
   	public RTProcessVar this[int index]
  	{
       	// An index at or past Count is ignored by the setter and yields null from the getter; a
       	// negative index still reaches ArrayList and throws ArgumentOutOfRangeException.
       	set 
       	{	if(index < processVarList.Count)			processVarList[index]= value; 	}
       	get { 
       		RTProcessVar pv= null;
       		if(index < processVarList.Count)
           		pv= (RTProcessVar)processVarList[index];
        	return pv;
        	}
   	}

  #endregion       	
  #endregion       	
   	/// <summary>
   	/// Returns the new count, one more than the added variable's index; duplicates and null are
   	/// accepted.
   	/// </summary>
   	public int AddProcessVar(RTProcessVar pv)
   	{
     		processVarList.Add(pv);
     		return processVarList.Count;
  	}
   	public void ResetProcessVar()
   	{
    		 processVarList.Clear();
  	}
  	/// <summary>
  	/// Copy transfers the timestamps, flags and strings only, so the clone starts with an empty
  	/// variable list and default truncation settings.
  	/// </summary>
  	public override Object Clone()
  	{
     		RTMultiProcessVar newRTMultiProcessVar= new RTMultiProcessVar();
     		newRTMultiProcessVar.Copy(this);
     		return  newRTMultiProcessVar;
 	}
  	private void InitDefaults()
  	{
    		ChartObjType= RTChartObjType.RTMULTIPROCESSVAR;
  	}
  	/// <summary>
  	///   Copy the values of the source object
  	/// </summary>
  	public void Copy(RTMultiProcessVar source)
  	{
  		 // A null source leaves this object unchanged.
  		 if(source != null)
  		 {
   			base.Copy((ChartObj) source);
       		timeStamp= source.timeStamp;
       		prevTimeStamp= source.prevTimeStamp;
       		datasetEnableUpdate= source.datasetEnableUpdate;
           	this.uniqueIdentifier= source.uniqueIdentifier;
           	this.tagName= source.tagName;
           	this.shortDescription= source.shortDescription;
           	this.detailedDescription= source.detailedDescription;

  		}
  	}
 	public override int ErrorCheck(int  nerror) 
 	{	
  		// Returns the incoming error count unchanged.
  		int error= nerror;
		return error;
 	}

 	public ChartCalendar GetCalendarTimeStamp()
 	{
 		ChartCalendar gv= new ChartCalendar();
 		// The timestamp is cast to long, so fractional milliseconds are dropped.
 		ChartCalendar.SetCalendarMsecs(gv, (long) timeStamp);
 		return gv;
 	}

 	/// <summary>
 	/// Throws for an index outside the list and returns null for a null entry.
 	/// </summary>
 	public TimeSimpleDataset GetProcessVarDataset(int i)
 	{
 		RTProcessVar pv= GetProcessVar(i);
  		TimeSimpleDataset ds= null;
  		if(pv != null)
  			ds= pv.ProcessVarDataset;
  		return ds;
 	}
	
	/// <summary>
	/// pv must have at least Count elements or indexing throws; extra elements are ignored, and
	/// element i goes to variable i.
	/// </summary>
	public virtual void SetCurrentValue( double timestamp, double[] pv )
	{
   		TimeGroupDataset tgd= new TimeGroupDataset();
   		TimeGroupDataset otgd= new TimeGroupDataset();
	  	// The previous timestamp is saved before it is overwritten, so PrevTimeStamp always trails
	  	// TimeStamp by one call.
	  	prevTimeStamp= timeStamp;
  		 timeStamp= timestamp;
  		RTProcessVar tpv;
  		for(int i=0;i<processVarList.Count;i++)
  		{
    			tpv= GetProcessVar(i);
    			if(tpv != null)  			
      				 tpv.SetCurrentValue(  timestamp, pv[i] );
		}
		// Truncate the datasets if required
  		if(processVarList.Count > 0)
  		{
       		tpv= GetProcessVar(0);
       		// Only the first variable's point count is tested, on the basis that all members
       		// receive one point per call.
       		if( autoTruncateDataset && (tpv.ProcessVarDataset.NumberDatapoints >= autoTruncateMaxCount) )
       		{

        		tgd.DataName = tagName;
        		otgd.DataName= tagName;
        		
           		for(int i=0;i<processVarList.Count;i++)
           		{
               			tpv= GetProcessVar(i);
               			// Each variable is truncated with the minimum count; tgd collects the
               			// datasets this call returns, while otgd collects each variable's own
               			// dataset after the call.
               			TimeSimpleDataset tsd= tpv.TruncateProcessVarDataset(autoTruncateMinCount);
               			// Both group datasets take their shared x values from the first variable
               			// only.
               			if(i == 0)
               			{
                   			tgd.SetXData(tsd.XData);
                   			otgd.SetXData(tpv.ProcessVarDataset.XData);
               			}
               			tgd.AddGroup(tsd.YData.GetElements());                  
               			otgd.AddGroup(tpv.ProcessVarDataset.YData.GetElements());                  
           		}
           		RTGroupDatasetTruncateArgs rtgtargs = new RTGroupDatasetTruncateArgs(this, otgd, tgd);
                // The event is raised only when a handler is subscribed; the args carry this group
                // and both group datasets.
                if (groupDatasetTruncateHandler != null)
                    groupDatasetTruncateHandler(this, rtgtargs);
        	}
		}
	}
	/// <summary>
	/// Builds a group dataset named by the tag, with x values from the first variable and one y
	/// group per variable in list order.
	/// </summary>
	public TimeGroupDataset GetGroupDataset()
	{
   		 TimeGroupDataset tgd= new TimeGroupDataset();
   		tgd.DataName = TagName;
   		// Add each of the process variable datasets to the groupdataset
   		for(int i=0;i<processVarList.Count;i++)
   		{
       			TimeSimpleDataset tsd= GetProcessVarDataset(i);
       			if(i == 0)
       				tgd.SetXData(tsd.XData);
      			tgd.AddGroup(tsd.YData.GetElements());
   		}
   		return tgd;
 	}

   	/// <summary>
   	/// No bounds check here, so an out-of-range index throws from the ArrayList indexer.
   	/// </summary>
   	public RTProcessVar GetProcessVar(int i)
  	{
	   	RTProcessVar pv= null;
     		pv= (RTProcessVar) processVarList[i];
     		return pv;
  	}
   	public virtual void SetCurrentValue( double[] pv )
   	{
      	 ChartCalendar gv= new ChartCalendar();
		 // The timestamp is the millisecond value of a newly created ChartCalendar.
		 double longtime= ChartCalendar.GetCalendarMsecs(gv);
     		SetCurrentValue( longtime, pv );
  	}
  	public RTProcessVar[] GetProcessVarArray()
  	{
     		// Returns a snapshot array: replacing its elements does not change the list, but the
     		// RTProcessVar objects are shared.
     		RTProcessVar[] pv= new RTProcessVar[processVarList.Count];	
     		for(int i=0;i<processVarList.Count;i++)
         		pv[i]= ( RTProcessVar)processVarList[i];
     		return pv;
 	}
  	public virtual void SetCurrentValue( ChartCalendar gv, double[] pv )
  	{
      		// Converts the calendar to milliseconds and delegates, so truncation and the event
      		// behave exactly as with a numeric timestamp.
      		double longtime= ChartCalendar.GetCalendarMsecs(gv);
     		SetCurrentValue( longtime, pv );
  	}
    #endregion
}//End class RTMultiProcessVar

}//End namespace
