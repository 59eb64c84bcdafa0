/*
 * A bool-valued event asset that can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/Bool Event", fileName = "Bool Event")]
    public class BoolEvent : GameEvent<bool>
    {
    }
}
