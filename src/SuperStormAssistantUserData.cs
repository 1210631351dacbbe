/*
 * Exposes the SuperStorm fields of the shared user data. The list getters hand back the stored
 * lists themselves, so changes to them change the user data. Reads need IsInitialized to be true.
 */
using System.Collections.Generic;

public class SuperStormAssistantUserData : UserDataFilter
{
    public bool IsUnlocked 
    {
        get { return _userData.SuperStormUnlocked; } 
        set { _userData.SuperStormUnlocked = value; }
    }

    public List<string> ChargeThresholdReductionUpgradeIds 
    { 
        get { return _userData.ChargeThresholdReductionUpgradeIds; }
    }

    public List<string> ThunderEnchantUpgradeIds
    {
        get { return _userData.ThunderEnchantUpgradeIds; }
    }

    public List<string> LightningBoltUpgradeIds
    {
        get { return _userData.LightningBoltUpgradeIds; }
    }

    public int SuperStormCharges
    {
        get { return _userData.SuperStormCharges; }
        set { _userData.SuperStormCharges = value; }
    }
}
