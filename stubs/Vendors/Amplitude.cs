// Replacement for the Amplitude analytics SDK: it keeps the user's properties and the events it
// was given and, with logging on, writes each through Debug.Log. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class Amplitude : MonoBehaviour
{
	static Amplitude instance;

	public bool logging;
	public string apiKey, userId;
	public Dictionary<string, object> userProperties = new Dictionary<string, object>();
	public List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

	/// <summary>One per scene, made on first use.</summary>
	public static Amplitude Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("Amplitude").AddComponent<Amplitude>();
			return instance;
		}
	}

	public void init(string apiKey, string userId)
	{
		this.apiKey = apiKey;
		this.userId = userId;
		Log("init " + apiKey + " for user " + userId);
	}

	public void logEvent(string eventName) { logEvent(eventName, null); }

	public void logEvent(string eventName, IDictionary<string, object> eventProperties)
	{
		if (apiKey == null)
		{
			Debug.Log("Amplitude: event " + eventName + " dropped, init was not called");
			return;
		}
		events.Add(new KeyValuePair<string, IDictionary<string, object>>(eventName, eventProperties));
		Log("event " + eventName + (eventProperties == null ? "" : " (" + string.Join(", ", eventProperties) + ")"));
	}

	public void addUserProperty(string property, double value) { SetProperty(property, value); }
	public void addUserProperty(string property, float value) { SetProperty(property, value); }
	public void addUserProperty(string property, int value) { SetProperty(property, value); }
	public void addUserProperty(string property, long value) { SetProperty(property, value); }
	public void addUserProperty(string property, string value) { SetProperty(property, value); }

	void SetProperty(string property, object value)
	{
		userProperties[property] = value;
		Log("user property " + property + " = " + value);
	}

	void Log(string message)
	{
		if (logging) Debug.Log("Amplitude: " + message);
	}
}
