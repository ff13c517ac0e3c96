/*
 * Callbacks that set Role's fire flag, have Role reload its prop count, or deactivate this object.
 */
using UnityEngine;

public class AniEvent : MonoBehaviour {
    public Player Role;

    public AniEvent() {
    }

    public void ExGunComplete() {
        Role.ifAllowFire = true;
    }

    public void GetPropComplete() {
        Role.LoadPropCount();
        this.gameObject.SetActive(false);
    }

    public void AniComplete() {
        this.gameObject.SetActive(false);
    }
}
