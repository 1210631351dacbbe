using UnityEngine;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for playing a level: the board's managers, the field's canvas,
    /// the board's prefabs and dialogs (art is a blank placeholder).
    /// </summary>
    internal static class LevelScene
    {
        /// <summary>The prefabs and dialogs a level needs, registered before the scenes load.</summary>
        internal static void CreateAssets()
        {
            Dialogs.Add("Field");
        }

        /// <summary>The level's objects in the Game scene.</summary>
        internal static void Create()
        {
            var session = Add<SessionAssistant>("SessionAssistant");
            session.LevelGameplayState = levelGameplay;
            session.MainMapState = mainMap;
            Add<FieldAssistant>("FieldAssistant");
            Add<Level>("Level");
            Add<GameCamera>("GameCamera");
            var fieldLoad = Add<DynamicFieldLoadHelper>("FieldCanvas");
            fieldLoad.ourCanvas = fieldLoad.gameObject.AddComponent<Canvas>();
            fieldLoad.fieldBackgroundImage = fieldLoad.gameObject.AddComponent<UnityEngine.UI.Image>();
        }
    }
}
