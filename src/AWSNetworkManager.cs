using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.Model;
using UnityEngine;

/// <summary>
/// The connection to the game's server: its state, the server region's names and addresses, the
/// connection timeout, and the callbacks that the server requests report to.
/// </summary>
public class AWSNetworkManager : MonoBehaviour
{
    public enum State
    {
        /// <summary>The server client is not set up yet.</summary>
        Init,
        /// <summary>Set up, not connected.</summary>
        Idle,
        Connecting,
        Connected,
        NetworkError,
        LoginError,
        CancelledLogin
    }

    /// <summary>
    /// Reads an item of a server table by attribute name.
    /// </summary>
    public class RequestObjectHelper
    {
        private readonly Dictionary<string, AttributeValue> m_item;

        public RequestObjectHelper(Dictionary<string, AttributeValue> item)
        {
            m_item = item;
        }

        /// <summary>
        /// The attribute as text, a number as its digits; empty when the item has no such attribute.
        /// </summary>
        public string GetString(string attribute)
        {
            AttributeValue value;
            if (!m_item.TryGetValue(attribute, out value))
            {
                return string.Empty;
            }
            return value.S ?? value.N ?? string.Empty;
        }
    }

    private static AWSNetworkManager m_instance;

    public ServerSettings.ServerRegion Region = ServerSettings.ServerRegion.USA_east;
    public string mErrorCode = string.Empty;
    /// <summary>
    /// Called when a connection attempt outlasts the timeout.
    /// </summary>
    public Action mTimeoutCallback;

    private State m_state = State.Init;
    private float m_timeoutLeft = -1f;

    public static AWSNetworkManager Instance
    {
        get { return m_instance; }
    }

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        m_state = State.Idle;
    }

    private void Update()
    {
        if (m_timeoutLeft < 0f)
        {
            return;
        }
        m_timeoutLeft -= Time.deltaTime;
        if (m_timeoutLeft < 0f && mTimeoutCallback != null)
        {
            mTimeoutCallback();
        }
    }

    public State NetworkState()
    {
        return m_state;
    }

    public string GetServerName()
    {
        return ServerSettings.ServerNames[(int)Region];
    }

    public string GetS3Address()
    {
        return ServerSettings.ServerUrls[(int)Region];
    }

    /// <summary>
    /// Asks the server for the patch versions and its time; the answers move the state to
    /// Connected or NetworkError.
    /// </summary>
    public void CheckConnection()
    {
        m_state = State.Connecting;
        mErrorCode = string.Empty;
        AWSAppDataManager.Instance.CheckConnection();
    }

    public void BackendConnectionSuccessfulCallback()
    {
        m_state = State.Connected;
    }

    public void BackendConnectionUnsuccessfulCallback(Exception exception)
    {
        m_state = State.NetworkError;
        mErrorCode = exception != null ? exception.Message : string.Empty;
        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("Server error: " + mErrorCode);
        }
    }

    /// <summary>
    /// Calls mTimeoutCallback once if StopTimeoutTimer does not come within the given
    /// milliseconds.
    /// </summary>
    public void StartTimeoutTimer(int milliseconds)
    {
        m_timeoutLeft = milliseconds / 1000f;
    }

    public void StopTimeoutTimer()
    {
        m_timeoutLeft = -1f;
    }
}
