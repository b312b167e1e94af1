using UnityEngine;
using System.Collections.Generic;

public class GameModeBase
{	
	public GameModeBase()
	{
		m_modeName = "base";
	}
	
	public GameModeBase(string name)
	{
		m_modeName = name;
	}

	private string m_modeName;
	
	public string Name
	{
		get { return m_modeName; }
	}
	
	/// <summary>
	/// All values are stored as strings and converted on every read.
	/// </summary>
	private Dictionary<string, string> m_globalData = new Dictionary<string, string>();
	
	/// <summary>
	/// Returns 0 both for a missing key and for a value that cannot be parsed; errors are logged
	/// only in debug builds.
	/// </summary>
	public int getInt(string dataKey)
	{
		if (m_globalData.ContainsKey(dataKey))
		{
			try
			{
				// Overflow is not caught here, only FormatException.
				return System.Convert.ToInt32(m_globalData[dataKey]);
			}
			catch(System.FormatException)
			{
				if(Debug.isDebugBuild) Debug.LogError("Invalid data type");
				return 0;
			}
		}
		
		if(Debug.isDebugBuild) Debug.LogError("Invalid data key.");
		return 0;
	}
	
	public void setInt(string dataKey, int dataValue)
	{
		if (m_globalData.ContainsKey(dataKey))
		{
			m_globalData[dataKey] = dataValue.ToString();
		}
		else
		{
			m_globalData.Add(dataKey, dataValue.ToString());
		}
	}
	
	public float getFloat(string dataKey)
	{
		if (m_globalData.ContainsKey(dataKey))
		{
			try
			{
				// Parses with the current culture, just as setFloat writes with it.
				return System.Convert.ToSingle(m_globalData[dataKey]);
			}
			catch(System.FormatException)
			{
				if(Debug.isDebugBuild) Debug.LogError("Invalid data type");
				return 0;
			}
		}
		
		if(Debug.isDebugBuild) Debug.LogError("Invalid data key.");
		return 0;
	}
	
	public void setFloat(string dataKey, float dataValue)
	{
		if (m_globalData.ContainsKey(dataKey))
		{
			m_globalData[dataKey] = dataValue.ToString();
		}
		else
		{
			m_globalData.Add(dataKey, dataValue.ToString());
		}
	}

	// Event called when this mode is being started.
	public virtual void Init() {}

	// Event called when this mode needs to be updated.
	// @param deltaTime: The amount of time that has passed since the 
	//					 last update.
	public virtual void Update(float deltaTime) {}

	// Event called when this mode needs to be updated in fixed time.
	// @param deltaTime: The amount of time that has passed since the 
	//					 last update.
	public virtual void FixedUpdate(float deltaTime) {}

	// Called when this mode is ending.
	public virtual void Deinit() {}
	
	/// <summary>
	/// Clears only the name; values in m_globalData stay.
	/// </summary>
	public virtual void CleanUp() { m_modeName = string.Empty; }
};
