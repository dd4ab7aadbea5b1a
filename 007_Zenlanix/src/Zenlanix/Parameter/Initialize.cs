/*
 * Collects start-up parameters: an app key, wind, temperature, pressure, humidity and air-density
 * values, and the status and shot handlers. CalculateAirDensity works only from its three
 * arguments and does not write its result to AirDensity, so a caller who wants the two to match
 * assigns the return value itself.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

using Bridge;

namespace Zenlanix.Parameter;

public class Initialize
{
	private string appKey;

	private double windSpeed;

	private double windDir;

	private double temperature;

	private double pressure;

	private double humidity;

	/// <summary>
	/// Single precision, matching the float returned by CalculateAirDensity.
	/// </summary>
	private float airDensity;

	private EventHandler<Event.StatusArgs> onStatus;

	private EventHandler<Event.ShotArgs> onShot;

	public string AppKey
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return appKey; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { appKey = value; }
	}

	public double WindSpeed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return windSpeed; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { windSpeed = value; }
	}

	public double WindDir
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return windDir; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { windDir = value; }
	}

	public double Temperature
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return temperature; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { temperature = value; }
	}

	public double Pressure
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return pressure; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { pressure = value; }
	}

	public double Humidity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return humidity; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { humidity = value; }
	}

	public float AirDensity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return airDensity; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { airDensity = value; }
	}

	public EventHandler<Event.StatusArgs> OnStatus
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return onStatus; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { onStatus = value; }
	}

	public EventHandler<Event.ShotArgs> OnShot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return onShot; }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set { onShot = value; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Initialize()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Initialize Clone()
	{
		return null;
	}

	/// <summary>
	/// Takes Fahrenheit and psi as given in the parameter names, not the stored Temperature and
	/// Pressure fields, and relative humidity in percent. Returns kg/m³: the dry air and the water
	/// vapour (humidity × saturation pressure, Magnus formula) each as an ideal gas.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public float CalculateAirDensity(float relativeHumidity, float temperatureF, float pressurePsi)
	{
		// Fahrenheit to Celsius: 59 °F gives (59 - 32) × 5 / 9 = 15 °C, and the next line turns
		// that into 288.15 K.
		double celsius = (temperatureF - 32.0) * 5.0 / 9.0;
		double kelvin = celsius + 273.15;
		// 6894.757 Pa per psi, so 14.696 psi becomes about 101325 Pa.
		double pressure = pressurePsi * 6894.757;
		// Partial pressure of water vapour in Pa: at 15 °C the Magnus term is about 610.78 ×
		// e^1.0268 ≈ 1705 Pa, so 50 % humidity gives about 853 Pa and 0 % gives 0.
		double vapour = relativeHumidity / 100.0 * 610.78 * Math.Exp(17.27 * celsius / (celsius + 237.3));
		// The dry-air part uses 287.058 J/(kg·K) and the vapour part uses 461.495 J/(kg·K); with
		// 59 °F, 14.696 psi and 0 % humidity the result is 101325 / (287.058 × 288.15) ≈ 1.225
		// kg/m³.
		return (float)((pressure - vapour) / (287.058 * kelvin) + vapour / (461.495 * kelvin));
	}
}
