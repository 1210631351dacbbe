/*
 * A pooled row that shows one flow's name and state in the monitoring panel, and while the flow is
 * active, a foldable list of its current node and variables. SetFlow subscribes to four flow
 * events, and each one redraws the row. ResetState removes the same four handlers before the row
 * goes back to the pool. So SetFlow and ResetState must alternate, or a row keeps reacting to an
 * old flow. Whenever the row's height changes, the parent layout is rebuilt at once.
 */
using JetBrains.Annotations;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Tools;
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
    public class MonitoringFlowEntry : PoolObject
    {
        [SerializeField] private Text entryName;
        [SerializeField] private Text statusText;
        [SerializeField] private GameObject contentToHide;
        [SerializeField] private Text contentText;
        [SerializeField] private DropDownIcon dropDownIcon;

        /// <summary>
        /// The status text turns this green while the flow is active, and black otherwise.
        /// </summary>
        private readonly Color activeColor = new Color(0.1f, 0.8f, 0.1f);

        private TGFlow flow;
        private bool opened;

        private void Awake()
        {
            // The row starts collapsed before any flow is bound.
            Fold();
        }

        private void Fold()
        {
            opened = false;
            contentToHide.SetActive(false);
            dropDownIcon.IsUnfold = false;
        }

        public void SetFlow(TGFlow flow)
        {
            // The flow is stored before RefreshState, which reads it.
            this.flow = flow;
            entryName.text = StringUtils.Format("{0}. {1}", flow.Id.ToString(), flow.Name);
            RefreshState();

            flow.OnTerminated += OnFlowTerminated;
            flow.OnBeforeStart += RefreshState;
            flow.OnVariableChanged += OnVariableChanged;
            flow.OnNodeTransitedTo += OnNodeTransitedTo;
        }

        private void OnNodeTransitedTo(TGFlowNode node)
        {
            RefreshState();
        }

        private void OnVariableChanged(string variable)
        {
            RefreshState();
        }

        private void OnFlowTerminated(TerminationArgs arg)
        {
            RefreshState();
        }

        /// <summary>
        /// For a flow that is not active, this shows only the state. It also hides the toggle and
        /// folds the content, then rebuilds the parent layout, because the row has just become
        /// shorter. For an active flow, the content text is rebuilt even while folded, so opening
        /// it shows current data.
        /// </summary>
        private void RefreshState()
        {
            statusText.text = flow.State.ToString();
            if (flow.State != FlowStateEnum.Active)
            {
                statusText.color = Color.black;
                dropDownIcon.IsVisible = false;
                Fold();
                LayoutRebuilder.ForceRebuildLayoutImmediate(((RectTransform) transform.parent));
                return;
            }

            statusText.color = activeColor;
            dropDownIcon.IsVisible = true;
            
            var sb = new StringBuilder();
            // CurrentNode is nullable, so a flow without a current node prints "null" instead of
            // throwing.
            if (flow.CurrentNode.HasValue)
                sb.AppendFormat("Current node: {0}", flow.CurrentNode.Value.Name).AppendLine();
            else
                sb.AppendLine("Current node: null");
                
            sb.AppendLine("Variables:");
            var variables = flow.Variables;
            var i = 0;
            foreach (var variableKvp in variables)
            {
                sb.AppendFormat("\t{0}: {1}", variableKvp.Key, GetValueString(variableKvp.Value));
                // A line break is added between entries only, not after the last one. Three
                // variables give two breaks.
                if (++i != variables.Count)
                    sb.AppendLine();
            }

            contentText.text = sb.ToString();
        }

        /// <summary>
        /// Formats a variable's value for display, and prints "null" for unset values. Dates and
        /// numbers use the invariant culture. Booleans use the default ToString, giving "True" or
        /// "False". A variable type not listed here throws.
        /// </summary>
        private string GetValueString(TGAbstractVariable variable)
        {
            switch (variable)
            {
                case TGBoolVariable bv:
                    return bv.Value.HasValue ? bv.Value.Value.ToString() : "null";
                case TGDateTimeVariable dtv:
                    return dtv.Value.HasValue ? dtv.Value.Value.ToString(CultureInfo.InvariantCulture) : "null";
                case TGFloat64Variable f64v:
                    return f64v.Value.HasValue ? f64v.Value.Value.ToString(CultureInfo.InvariantCulture) : "null";
                case TGInt64Variable i64v:
                    return i64v.Value.HasValue ? i64v.Value.Value.ToString(CultureInfo.InvariantCulture) : "null";
                case TGStringVariable sv:
                    return sv.Value ?? "null";
                default:
                    throw new ArgumentOutOfRangeException(nameof(variable));
            }
        }

        public override void ResetState()
        {
            opened = false;
            contentToHide.SetActive(false);
            // The handlers are removed before flow is cleared, because they are attached to this
            // flow instance.
            flow.OnTerminated -= OnFlowTerminated;
            flow.OnBeforeStart -= RefreshState;
            flow.OnVariableChanged -= OnVariableChanged;
            flow.OnNodeTransitedTo -= OnNodeTransitedTo;
            flow = null;
        }

        /// <summary>
        /// The attribute marks this as used implicitly, because it has no callers in code. Clicks
        /// are ignored unless the flow is active, since non-active rows hide their content.
        /// </summary>
        [UsedImplicitly]
        public void OpenClose()
        {
            if (flow.State != FlowStateEnum.Active)
                return;

            opened = !opened;
            contentToHide.SetActive(opened);
            dropDownIcon.IsUnfold = opened;
            // The rebuild runs at once, so the rows below move in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform) transform.parent);
        }
    }
}
