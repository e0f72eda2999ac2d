/*
 * Sends analytics events and user properties to the Amplitude SDK. User properties set through the
 * static AddProperty overloads before Initialize are held in a static dictionary and replayed when
 * Initialize runs. After that, they go straight to the SDK. The queue keeps only the last value
 * for each name, and the runtime type of each queued value decides which overload it is replayed
 * with.
 */
using UnityEngine;
using System.Collections.Generic;
using PM;
using PM.Utils;

public class AmplitudeProvider : MonoBehaviour, IProvider
{

    /// The Amplitude object.
    private Amplitude amplitude;

    /// The AmplitudeProvider instance.
    public static AmplitudeProvider instance;

    /// <summary>
    /// Keyed by property name, so setting the same name twice before Initialize keeps only the last
    /// value. It is shared across instances and cleared after replay.
    /// </summary>
    static Dictionary<string, object> userPropetiesQueue = new Dictionary<string,object>();

    bool isProviderEnable = true;

    public bool IsProviderEnable
    {
        set { isProviderEnable = value; }
        get { return isProviderEnable; }
    }

    public event AdAction FalseBackFromBackgroundEvent;

    /// <summary>
    /// ids[0] is passed to init together with the device advertising id from PMNativeUtils. An
    /// empty ids array throws before anything is set up.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (PMLogger.DEBUG) PMLogger.Log("START AMPLITUDE INITIALIZE");
        if(parent != null) transform.parent=parent;
        // Set before the queue is replayed, because replay goes through instance.addProperty. It
        // also makes later static AddProperty calls bypass the queue.
        instance = this;
        amplitude = Amplitude.Instance;
        amplitude.logging = true;
        amplitude.init(ids[0], PMNativeUtils.GetAdvertisingId());

        // Each queued value is unboxed to the type it was stored with. A boxed float matches only
        // the float branch, so the overload chosen at AddProperty time is kept. A null string
        // fails every is check and is dropped without being sent.
        if (userPropetiesQueue.Count > 0)
        {
            foreach (var entry in userPropetiesQueue)
            {
                if (entry.Value is double)
                {
                    if (PMLogger.DEBUG) PMLogger.Log("ADD DOUBLE PROPERTY FROM QUEUE: " + entry.Key + " : " + entry.Value);
                    instance.addProperty(entry.Key, (double) entry.Value);
                }
                else if (entry.Value is float)
                {
                    if (PMLogger.DEBUG) PMLogger.Log("ADD FLOAT PROPERTY FROM QUEUE: " + entry.Key + " : " + entry.Value);
                    instance.addProperty(entry.Key, (float) entry.Value);
                }
                else if (entry.Value is int)
                {
                    if (PMLogger.DEBUG) PMLogger.Log("ADD INT PROPERTY FROM QUEUE: " + entry.Key + " : " + entry.Value);
                    instance.addProperty(entry.Key, (int) entry.Value);
                }
                else if (entry.Value is long)
                {
                    if (PMLogger.DEBUG) PMLogger.Log("ADD LONG PROPERTY FROM QUEUE: " + entry.Key + " : " + entry.Value);
                    instance.addProperty(entry.Key, (long) entry.Value);
                }
                else if (entry.Value is string)
                {
                    if (PMLogger.DEBUG) PMLogger.Log("ADD STRING PROPERTY FROM QUEUE: " + entry.Key + " : " + entry.Value.ToString());
                    instance.addProperty(entry.Key, entry.Value.ToString());
                }
            }
            // Cleared after replay, so running Initialize again does not resend the same
            // properties.
            userPropetiesQueue.Clear();
        }

        if (PMLogger.DEBUG) PMLogger.Log("END AMPLITUDE INITIALIZE");
    }

    /// <summary>
    /// A null properties dictionary uses the name-only overload. Calling this before Initialize
    /// throws NullReferenceException, because amplitude is only assigned there.
    /// </summary>
    public void LogEvent(string eventName, Dictionary<string, object> eventProperties)
    {
        if (eventProperties == null)
        {
            amplitude.logEvent(eventName);
        }
        else
        {
            amplitude.logEvent(eventName, eventProperties);
        }
    }

    /// <summary>
    /// The private instance overloads forward to addUserProperty. The public static overloads
    /// choose between these and the queue.
    /// </summary>
    private void addProperty(string propertyName, double parameter)
    {
        amplitude.addUserProperty(propertyName, parameter);
    }

    private void addProperty(string propertyName, float parameter)
    {
        amplitude.addUserProperty(propertyName, parameter);
    }

    private void addProperty(string propertyName, int parameter)
    {
        amplitude.addUserProperty(propertyName, parameter);
    }

    private void addProperty(string propertyName, long parameter)
    {
        amplitude.addUserProperty(propertyName, parameter);
    }

    private void addProperty(string propertyName, string parameter)
    {
        amplitude.addUserProperty(propertyName, parameter);
    }

    static void AddUserPropertyToQueue(string propertyName, object parameter)
    {
        userPropetiesQueue[propertyName] = parameter;
    }

    /// <summary>
    /// Add Double user property.
    /// </summary>
    /// <param name="propertyName">Property name.</param>
    /// <param name="parameter">Property value.</param>
    public static void AddProperty(string propertyName, double parameter)
    {
        if (instance != null)
            instance.addProperty(propertyName, parameter);
        else
            AddUserPropertyToQueue(propertyName, parameter);
    }
    /// <summary>
    /// Add Float user property.
    /// </summary>
    /// <param name="propertyName">Property name.</param>
    /// <param name="parameter">Property value.</param>
    public static void AddProperty(string propertyName, float parameter)
    {
        if (instance != null)
            instance.addProperty(propertyName, parameter);
        else
            AddUserPropertyToQueue(propertyName, parameter);
    }

    /// <summary>
    /// Add Int user property.
    /// </summary>
    /// <param name="propertyName">Property name.</param>
    /// <param name="parameter">Property value.</param>
    public static void AddProperty(string propertyName, int parameter)
    {
        if (instance != null)
            instance.addProperty(propertyName, parameter);
        else
            AddUserPropertyToQueue(propertyName, parameter);
    }

    /// <summary>
    /// Add Long user property.
    /// </summary>
    /// <param name="propertyName">Property name.</param>
    /// <param name="parameter">Property value.</param>
    public static void AddProperty(string propertyName, long parameter)
    {
        if (instance != null)
            instance.addProperty(propertyName, parameter);
        else
            AddUserPropertyToQueue(propertyName, parameter);
    }

    /// <summary>
    /// Add string user property.
    /// </summary>
    /// <param name="propertyName">Property name.</param>
    /// <param name="parameter">Property value.</param>
    public static void AddProperty(string propertyName, string parameter)
    {
        if (instance != null)
            instance.addProperty(propertyName, parameter);
        else
            AddUserPropertyToQueue(propertyName, parameter);
    }

}
