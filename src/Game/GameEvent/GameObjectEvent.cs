/*
 * A GameObject-valued event asset that can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Game.GameEvent
{
    [CreateAssetMenu(menuName = "Game Event/GameObject Event", fileName = "GameObject Event")]
    public class GameObjectEvent : GameEvent<GameObject>
    {
    }
}
