/*
 * Base class for debug monitoring tabs that fill a root RectTransform with text and config-tree
 * rows taken from a shared GameObjectsPool. Each pooled object a tab creates is recorded in
 * spawnedObjects, so Close can hand them back and hide the root. Subclasses implement Open. The
 * two recursive printers walk a ConfigNode tree and build dot-separated paths. They look each
 * value up through TGMonitoring.GetConfigValue and link the new ConfigTreeNode rows with AddChild,
 * indenting each level by CHILD_OFFSET. One printer makes every leaf editable. The other folds
 * runs of leaves into read-only text built by GenerateConfigValueString.
 */
namespace SyleRex.TG.Mediator.Monitoring
{
    using System.Collections.Generic;
    using System.Text;
    using Bundles.Config;
    using Mediator.Config;
    using Tools;
    using UnityEngine;

    public abstract class MonitoringTab
    {
        /// <summary>
        /// Rich-text color tags that GenerateConfigValueString puts around mutation and experiment
        /// lines.
        /// </summary>
        protected const string MUTATION_COLOR = "#008000ff";
        protected const string EXPERIMENT_COLOR = "#800080ff";
        /// <summary>
        /// Indent added per tree level: a top-level entry gets 30, its children 60 and its
        /// grandchildren 90.
        /// </summary>
        protected const int CHILD_OFFSET = 30;

        /// <summary>
        /// Every object taken from the pool by CreateText or CreateNode; Close returns all of them
        /// and empties the list.
        /// </summary>
        protected readonly List<PoolObject> spawnedObjects = new List<PoolObject>();

        protected readonly RectTransform root;

        protected readonly GameObjectsPool pool;

        protected MonitoringTab(RectTransform root, GameObjectsPool pool)
        {
            this.root = root;
            this.pool = pool;
        }

        protected TextGameObject CreateText(string text)
        {
            var txt = pool.GetObject<TextGameObject>();
            txt.SetValue (text);
            // Passing false keeps the pooled object's local layout values instead of its previous
            // world position; SetAsLastSibling makes sibling order follow the order of calls.
            txt.transform.SetParent (root, false);
            txt.transform.SetAsLastSibling();
            spawnedObjects.Add (txt);
            return txt;
        }

        public abstract void Open();

        public virtual void Close()
        {
            foreach (var go in spawnedObjects)
                pool.ReturnObject(go);

            // Clearing after returning stops a second Close from returning the same objects to the
            // pool twice.
            spawnedObjects.Clear();
            root.gameObject.SetActive(false);
        }

        public RectTransform GetRoot()
        {
            return root;
        }

        /// <summary>
        /// Every entry, branch or leaf, gets its own ConfigTreeNode. All rows are parented under
        /// the same transform, so nesting exists only through AddChild and the offset. Leaves
        /// become editable rows that carry the base value's string and their full path.
        /// </summary>
        protected void PrintEditableConfigRecursive(Transform parent, ConfigNode configNode, BaseConfigRoot configRoot, ConfigTreeNode parentNode, string fullPath = null, int offset = CHILD_OFFSET)
        {
            foreach (var kvp in configNode.Nodes)
            {
                // Path example: fullPath "a" and key "b" give "a.b"; at the top level fullPath is
                // null and the key alone is used.
                var path = fullPath != null ? fullPath + "." + kvp.Key : kvp.Key;
                var confValue = TGMonitoring.GetConfigValue(configRoot, path);
                var newNode = CreateNode(parent);
                parentNode.AddChild(newNode);
                if (kvp.Value is ConfigNode)
                {
                    newNode.InitializeNode(kvp.Key, offset, true);
                    // Recurses with this row as the parent node and the offset grown by
                    // CHILD_OFFSET.
                    PrintEditableConfigRecursive(parent, (ConfigNode)kvp.Value, configRoot, newNode, path, offset + CHILD_OFFSET);
                }
                else
                {
                    // editable
                    newNode.InitializeNodeEditable(configRoot, kvp.Key, confValue.Base.GetValueStringRepresentation(), path, offset);
                }
            }
        }

        /// <summary>
        /// Unlike the editable variant, consecutive leaves are merged into one read-only text row
        /// joined by newlines. For entries a (leaf), b (leaf), c (branch), d (leaf) it makes one
        /// row holding a's and b's lines, then a header c followed by c's subtree, then a row for
        /// d, so entry order is kept. An empty ConfigNode creates no rows.
        /// </summary>
        protected void PrintConfigRecursive(Transform parent, ConfigNode configNode, BaseConfigRoot configRoot, ConfigTreeNode parentNode, string fullPath = null, int offset = CHILD_OFFSET)
        {
            string accumulatedString = null;
            foreach (var kvp in configNode.Nodes)
            {
                var path = fullPath != null ? fullPath + "." + kvp.Key : kvp.Key;
                var confValue = TGMonitoring.GetConfigValue(configRoot, path);
                if (kvp.Value is ConfigNode)
                {
                    // Flushes pending leaves before the branch header so they appear above it;
                    // accumulatedString is null when nothing is pending.
                    if (!string.IsNullOrEmpty(accumulatedString))
                    {
                        var text = CreateNode(parent);
                        parentNode.AddChild(text);
                        text.InitializeNode(accumulatedString, offset, false);
                        accumulatedString = null;
                    }
                    var newNode = CreateNode(parent);
                    parentNode.AddChild(newNode);
                    newNode.InitializeNode(kvp.Key, offset, true);
                    PrintConfigRecursive(parent, (ConfigNode)kvp.Value, configRoot, newNode, path, offset + CHILD_OFFSET);
                }
                else
                {
                    var str = GenerateConfigValueString(kvp.Key, confValue);
                    accumulatedString = accumulatedString == null ? str : accumulatedString + "\n" + str;
                }
            }

            // Flushes leaves that came after the last branch, or every leaf if the node had no
            // branches.
            if (!string.IsNullOrEmpty(accumulatedString))
            {
                var node = CreateNode(parent);
                parentNode.AddChild(node);
                node.InitializeNode(accumulatedString, offset, false);
            }
        }

        /// <summary>
        /// Same pooling pattern as CreateText, but parented to the given transform and left
        /// uninitialized for the caller.
        /// </summary>
        protected ConfigTreeNode CreateNode(Transform parent)
        {
            var node = pool.GetObject<ConfigTreeNode>();
            node.transform.SetParent(parent, false);
            node.transform.SetAsLastSibling();
            spawnedObjects.Add(node);
            return node;
        }

        /// <summary>
        /// Builds the line "key: base value", then adds one colored line for each override that is
        /// present. Example: key speed, base 5, a mutation from source m1 with value 7 and no
        /// experiment give "speed: 5", a newline, then the mutation line wrapped in a
        /// MUTATION_COLOR tag.
        /// </summary>
        protected string GenerateConfigValueString(string key, TGMonitoring.TGCompositeConfigValue configValue)
        {
            MutationValueData mut = configValue.Mutation;
            MonitoringValueData exp = configValue.Experiment;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: {1}", key, configValue.Base.GetValueStringRepresentation());
            if (mut != null)
            {
                sb.AppendLine();
                sb.AppendFormat("<color={0}>From mutation \"{1}\": {2}</color>", MUTATION_COLOR, mut.Source, mut.GetValueStringRepresentation());
            }
            if (exp != null)
            {
                sb.AppendLine();
                sb.AppendFormat("<color={0}>From experiment \"{1}\": {2}</color>", EXPERIMENT_COLOR, exp.Source, exp.GetValueStringRepresentation());
            }
            return sb.ToString();
        }
    }
}
