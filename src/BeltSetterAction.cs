using System;
using System.Globalization;
using System.Runtime.Serialization;
using GILES;
using UnityEngine;
using UnityEngine.UI;

public class BeltSetterAction : ActionObject, ISerializable
{
	public float beltSpeed = 1f;
	public float stopTime = 2;
	public float stopInterval = 4;

	public override void Start()
	{
		base.Start();
	}

	public override void Triggered(string id)
	{
		base.Triggered(id);
		// The interval and stop time go through the manager's string setters, so they are
		// formatted in the current culture.
		pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance.SetStopInterval(stopInterval.ToString());
		pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance.SetSpeed(beltSpeed);
		pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance.SetStopTime(stopTime.ToString());
	}

	public void SetSpeed(float value)
	{
		beltSpeed = value;
	}

	public void SetStopTime(string value)
	{
		
		// Create a CultureInfo object that is initialized
		// to the current user's culture.
		CultureInfo currentCulture = CultureInfo.CurrentCulture;

		NumberFormatInfo numberFormatInfo = currentCulture.NumberFormat;

		// Accept both ',' and '.' by replacing them with the
		// current culture's decimal separator.
		value = value.Replace(',', numberFormatInfo.CurrencyDecimalSeparator[0]);
		value = value.Replace('.', numberFormatInfo.CurrencyDecimalSeparator[0]);
		// Convert.ToSingle throws on text that is not a number after the replacement, leaving
		// stopTime unchanged.
		stopTime = Convert.ToSingle(value, currentCulture);
	}
	
	public void SetStopInterval(string value)
	{
		
		// Create a CultureInfo object that is initialized
		// to the current user's culture.
		CultureInfo currentCulture = CultureInfo.CurrentCulture;

		NumberFormatInfo numberFormatInfo = currentCulture.NumberFormat;

		// Accept both ',' and '.' by replacing them with the
		// current culture's decimal separator.
		value = value.Replace(',', numberFormatInfo.CurrencyDecimalSeparator[0]);
		value = value.Replace('.', numberFormatInfo.CurrencyDecimalSeparator[0]);
		// An invalid string throws here and stopInterval keeps its previous value.
		stopInterval = Convert.ToSingle(value, currentCulture);
	}

	public BeltSetterAction(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		// All three keys must be present, since GetSingle throws on a missing entry.
		beltSpeed = info.GetSingle("beltSpeed");
		stopTime = info.GetSingle("stopTime");
		stopInterval = info.GetSingle("stopInterval");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("beltSpeed",beltSpeed);
		info.AddValue("stopTime",stopTime);
		info.AddValue("stopInterval",stopInterval);
	}
}
