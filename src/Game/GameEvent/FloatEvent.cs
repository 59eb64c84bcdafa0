/*
 * A float-valued event asset that can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/Float Event", fileName = "Float Event")]
    public class FloatEvent : GameEvent<float>
    {
    }
}
