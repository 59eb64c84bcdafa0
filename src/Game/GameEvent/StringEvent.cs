/*
 * A string-valued event asset that can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/String Event", fileName = "String Event")]
    public class StringEvent : GameEvent<string>
    {
    }
}
