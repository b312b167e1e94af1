/*
 * Three request states; Pending is zero, so it is the default.
 */
using UnityEngine;

public enum RequestState
{
	Pending,
	Failed,
	Succeeded
}
