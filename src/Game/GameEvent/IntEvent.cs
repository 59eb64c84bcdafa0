/*
 * An int-valued event asset that can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/Int Event", fileName = "Int Event")]
    public class IntEvent : GameEvent<int>
    {
    }
}
