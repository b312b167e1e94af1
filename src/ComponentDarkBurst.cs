/*
 * Swaps this object's weapons for a dark burst. Activation publishes the disable-main message
 * unless ComponentWeaponFire.CurrElem is Ice, then enables the burst weapon. The end disables the
 * burst weapon and then either re-enables the main weapon or publishes messageDisabledEnd.
 */
using UnityEngine;

public class ComponentDarkBurst : ComponentBase 
{
	public ComponentMessages messageTrigger;
	public ComponentMessages messageEnd;
	public ComponentMessages messageDisableMainWeapon;
	public ComponentMessages messageEnableBurstWeapon;
	public ComponentMessages messageDisableBurstWeapon;
	public ComponentMessages messageEnableMainWeapon;
    public ComponentMessages messageDisabledEnd;

	public void OnEnable()
	{
		Family = ComponentFamily.WEAPON;

		CompMessenger.Listen(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnDarkBurstActivate));
		CompMessenger.Listen(messageEnd, new ComponentMessenger.ReceiveMessageDelegate(OnDarkBurstEnd));
	}

	public void OnDisable()
	{
		CompMessenger.Remove(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnDarkBurstActivate));
		CompMessenger.Remove(messageEnd, new ComponentMessenger.ReceiveMessageDelegate(OnDarkBurstEnd));
	}

	void OnDarkBurstActivate()
	{

		ComponentSettings.EnumElements element = GetComponent<ComponentWeaponFire>().CurrElem;

		if( element != ComponentSettings.EnumElements.Ice )
		{
			CompMessenger.Publish(messageDisableMainWeapon);
		}

		CompMessenger.Publish(messageEnableBurstWeapon);
	}

	void OnDarkBurstEnd()
	{
		CompMessenger.Publish(messageDisableBurstWeapon);
		
		Attribute<bool> enabled = GetAttribute<bool>(AttributeKeys.ENABLED);
		// A missing ENABLED attribute counts as enabled. Only an ENABLED value of false skips
		// restoring the main weapon.
		if( enabled == null || enabled.Value == true )
		{
			CompMessenger.Publish(messageEnableMainWeapon);
		}
        else
        {
            CompMessenger.Publish(messageDisabledEnd);
        }
	}
}
