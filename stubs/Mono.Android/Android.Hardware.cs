// Stand-in for Android: the Android.Hardware part (sensors). The device has only the sensors it
// was started with, and hands each reading to the listeners registered for that sensor.
using System.Collections.Generic;

namespace Android.Hardware
{
	public enum SensorType
	{
		Pressure = 6,
		RelativeHumidity = 12,
		AmbientTemperature = 13
	}

	public enum SensorDelay
	{
		Normal = 3
	}

	public interface ISensorEventListener
	{
		void OnSensorChanged(SensorEvent e);
	}

	public class Sensor : Java.Lang.Object
	{
		internal Sensor(SensorType type)
		{
			Type = type;
		}

		public SensorType Type { get; }
	}

	public class SensorEvent : Java.Lang.Object
	{
		internal SensorEvent(Sensor sensor, float value)
		{
			Sensor = sensor;
			Values = new[] { value };
		}

		public Sensor Sensor { get; }

		public IList<float> Values { get; }
	}

	public class SensorManager : Java.Lang.Object
	{
		internal readonly List<Sensor> Sensors = new List<Sensor>();
		internal readonly List<KeyValuePair<ISensorEventListener, Sensor>> Listeners = new List<KeyValuePair<ISensorEventListener, Sensor>>();

		public Sensor GetDefaultSensor(SensorType type)
		{
			return Sensors.Find(s => s.Type == type);
		}

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriodUs)
		{
			Listeners.Add(new KeyValuePair<ISensorEventListener, Sensor>(listener, sensor));
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			Listeners.RemoveAll(l => l.Key == listener);
		}
	}
}
