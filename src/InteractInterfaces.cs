/*
 * Contracts for items that are absorbed or picked up by a user object.
 */
using UnityEngine;

    public interface IAbsorbItem
    {
        void AbsorbItem(GameObject user);
    }
    public interface IPickupItem
    {
        void PickupItem(GameObject user);
    }
