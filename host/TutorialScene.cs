using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "TutorialLoader-GameAsync" scene holds: TM with a step for each tutorial the code
    /// looks up (a blank prefab: a canvas group, its content, the step's button or pointer), and
    /// the "UITutorial" canvas that steps are shown on.
    /// </summary>
    internal static class TutorialScene
    {
        static readonly List<GameObject> steps = new List<GameObject>();
        static TM.Desc level1, cherryTreeMap, cherryTree;

        /// <summary>The area's part: the steps' prefabs (the scene itself is Create).</summary>
        internal static void Build()
        {
            steps.Clear();
            // Level 1: a swap the pointer shows, then a tip its button closes.
            level1 = new TM.Desc { level = 1, steps = new List<TM.Step> { Step("1_1", TM.Interaction.Swap), Step("1_2", TM.Interaction.Button) } };
            cherryTreeMap = Desc(Step("CherryTree_1", TM.Interaction.Button));
            cherryTree = Desc(Step("CherryTreeShop_1", TM.Interaction.Button));
        }

        /// <summary>The scene's objects: TM and the tutorials' canvas.</summary>
        internal static void Create()
        {
            var tm = Add<TM>("TM");
            tm.inGameTutorials = new List<TM.Desc> { level1 };
            tm.preGameTutorials = new List<TM.Desc>();
            tm.cherryTreeTutorialMap = cherryTreeMap;
            tm.cherryTreeTutorial = cherryTree;
            var canvas = Add<Canvas>("UITutorial");
            canvas.gameObject.tag = "UITutorial";
        }

        static TM.Desc Desc(params TM.Step[] steps)
        {
            return new TM.Desc { steps = steps.ToList() };
        }

        /// <summary>
        /// A step's prefab, "NAME" with its content at CCBFile/NAME_content: the button a Button
        /// step waits for, or the pointer of a swap.
        /// </summary>
        static TM.Step Step(string name, TM.Interaction interaction)
        {
            var step = Blank<RectTransform>(name);
            step.gameObject.AddComponent<CanvasGroup>();
            var content = Path<RectTransform>(step, "CCBFile/" + name + "_content");
            Path<TMPro.TextMeshProUGUI>(content, "CCLabelBMFontv2");
            if (interaction == TM.Interaction.Swap) Path<Animator>(content, "pointer finger/SwipeAnim/pointer_finger");
            else Path<Button>(content, "btn/Btn_Ok_Ftf");
            steps.Add(Publish(step));
            return new TM.Step { prefab = step.gameObject, interaction = interaction };
        }

        /// <summary>
        /// Not the scene's but the host's part as the player: it takes each tutorial step's
        /// button once the step is shown.
        /// </summary>
        internal static void PlayAsHost()
        {
            Messenger.AddListener<State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, state =>
            {
                if (!taking) CharmKing.Instance.StartCoroutine(TakeSteps());
            });
        }

        static bool taking;

        static IEnumerator TakeSteps()
        {
            taking = true;
            while (true)
            {
                yield return null;
                var shown = steps.Select(step => GameObject.Find(step.name + "(Clone)")).FirstOrDefault(step => step != null);
                var button = shown ? shown.GetComponentInChildren<Button>() : null;
                if (button == null || shown.GetComponent<CanvasGroup>().alpha < 1f) continue;
                yield return new WaitForSeconds(1f);
                Console.WriteLine("host: the player takes the tutorial step " + shown.name);
                button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
