/*
 * Holds an agent description and an id on a scene object, with no behaviour of its own.
 */
using UnityEngine;

public class ComponentSpawnPoint : MonoBehaviour 
{
	public AgentStruct agent;
	public int id;
}
