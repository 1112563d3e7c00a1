/*
 * Plain data record for an account: display name, currency, experience and online login details.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class PlayerAccount {
	public string DisplayName;
    public int Currency;
    public int Experience;

    public bool OnlineAccount;
    public string Username;
    public string Password;
}
