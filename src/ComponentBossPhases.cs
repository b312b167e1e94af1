/*
 * Declares only an inspector-set message array and adds no behaviour.
 */
using UnityEngine;

public class ComponentBossPhases : ComponentBase
{
    public ComponentMessages[] messageOnPhaseReady;
}
