/*
 * Demo component that fills a flow queue with per-cube operations: a timed move, a timed colour
 * change and an instant random rotation. Scheduling runs at Start and again from the queue
 * operator's OnCompleted callback, so the queue is refilled each time it drains. Each round
 * alternates between two blocks of target positions and uses a reshuffled colour order. The move
 * and colour steps are Task closures wrapped in TaskFlowOperation, each with its own progress
 * counter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;

public class FlowQueueExample4_SyncOps : MonoBehaviour
{
    public FlowQueueBaseComponent flowQueueOperator;
    public Transform[] Cubes;
    public Transform[] MoveToPositions;
    public Color[] TargetColors;
    private bool _movePositionSwitch;

    [Header("Debug")]
    public bool PringTaskLogs;
    
    [Header("Priority")]
    public int MoveOperationPriority = 1;
    public int ColorOperationPriority = 2;

    // Use this for initialization
    public void Start()
    {
        SceduleOperations();
    }

    private void SceduleOperations()
    {
        FlowQueueOperatorBase queueOperator = flowQueueOperator.GetOperator();
        if (queueOperator == null)
        {
            Debug.LogError("Queue operator == null");
            return;
        }

        // Removed here and re-added at the end so exactly one subscription exists, whether this
        // call comes from Start or from OnCompleted.
        queueOperator.OnCompleted -= SceduleOperations;
        
        // Move to - move to - move to
        // Change color - change color - change color

        for (int i = 0; i < Mathf.Min(TargetColors.Length, Cubes.Length); i++)
        {
            Transform cube = Cubes[i];
            if (cube == null)
            {
                Debug.LogError("cube == null");
                continue;
            }

            // With the switch false every cube uses block 0 of MoveToPositions; with it true, the
            // last block of Cubes.Length entries. For example, 3 cubes and 6 positions give index
            // 1, so cube 0 goes to MoveToPositions[3].
            int moveToindex = _movePositionSwitch ? (MoveToPositions.Length / Cubes.Length) - 1 : 0;
            // Even cubes get MoveOperationPriority and odd ones ColorOperationPriority, so with
            // the defaults 1 and 2, odd moves share a priority with the colour steps.
            TaskFlowOperation moveTo = 
                new TaskFlowOperation(MoveTo(cube, MoveToPositions[i + Cubes.Length * moveToindex])
                    , i % 2 == 0 ? MoveOperationPriority : ColorOperationPriority);
            flowQueueOperator.AddOperation(moveTo);
            
            TaskFlowOperation changeColor = new TaskFlowOperation(ChangeColor(cube.gameObject, TargetColors[i])
                    , ColorOperationPriority);
            flowQueueOperator.AddOperation(changeColor);
            
            // Priority grows by 10 per cube: with ColorOperationPriority 2 the rotations get 2,
            // 12, 22 and so on.
            ActionFlowOperation rotate = new ActionFlowOperation(() => Rotate(cube), ColorOperationPriority + 10 * i);
            flowQueueOperator.AddOperation(rotate);
        }
        
        // Reshuffled and flipped after queuing, so the next round uses the other positions and a
        // new colour order.
        TargetColors = TargetColors.RandomizeOrder().ToArray();
        _movePositionSwitch = !_movePositionSwitch;

        queueOperator.OnCompleted += SceduleOperations;
    }

    private Task MoveTo(Transform obj, Transform to)
    {
        ObservableValue<double> progress = new ObservableValue<double>(0);
        
        // progress is declared outside the lambda, so it persists across calls; the move ends once
        // the summed dt passes 1.
        var task = new Task(string.Format("MoveTo_{0}_to-position_{1}", obj.name, to), (t, dt) =>
        {
            // Read on every call, so each step lerps from where the object is now rather than from
            // where it began.
            Vector3 fromPos = obj.position;
            
            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> MoveFromTo started: {0} from: {1} to: {2}</color>", 
                    obj.name, fromPos, to);
            }
            if (progress.Value <= 1)
            {
                Vector3 targetPos = Vector3.Lerp(fromPos, to.position, (float)progress.Value);
                obj.position = targetPos;
                progress.Value += dt;
                if (PringTaskLogs)
                {
                    Debug.LogFormat("<color=blue> MoveTo. Setting position of obj: {0} to: {1}" +
                                    "Updating progress: {2} dt: {3}</color>", obj.name, targetPos, progress.Value, dt);
                }

                return false;
            }
            
            // Once progress passes 1, the object is snapped onto the target and true marks the
            // task done.
            obj.position = to.position;

            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> MoveFromTo finished: {0} from: {1} to: {2}</color>", obj.name, fromPos, to);
            }
            
            return true;
        });

        task.onException += (t, ex) => { Debug.LogException(ex); };
        
        return task;
    }
    
    private Task ChangeColor(GameObject obj, Color color)
    {
        ObservableValue<double> progress = new ObservableValue<double>(0);
        
        Renderer material = obj.GetComponent<Renderer>();
        // colorFrom is read when the task is created, not when it first runs.
        Color colorFrom = Color.white;
        if (material)
        {
            colorFrom = material.sharedMaterial.color;
        }

        var task = new Task(string.Format("ChangeColor_{0}_to-color_{1}", obj.name, color), (t, dt) =>
        {
            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> ChangeColorTo started: {0} color: {1}</color>", obj.name, color);
            }

            if (material)
            {
                if (progress.Value <= 1)
                {
                    Color targetColor = Color.Lerp(colorFrom, color, (float)progress.Value);
                    // Steps write sharedMaterial, which Unity shares among renderers using that
                    // material. The final write below goes through material, which gives this
                    // renderer its own instance.
                    material.sharedMaterial.color = targetColor;
                    progress.Value += dt;
                    if (PringTaskLogs)
                    {
                        Debug.LogFormat("<color=blue> ChangeColor. Updating progress: {0} dt: {1}</color>", 
                            progress.Value, dt);
                    }

                    return false;
                }
            }
            else
            {
                // With no Renderer, the task logs and finishes on its first call.
                Debug.LogError("Renderer == null");
            }

            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> ChangeColorTo finished: {0} color: {1}</color>", obj.name, color);
            }
            
            if (material)
            {
                material.material.color = color;
            }
            
            return true;
        });
        
        task.onException += (t, ex) => { Debug.LogException(ex); };

        return task;
    }

    private void Rotate(Transform obj)
    {
        float randomRotation = Random.Range(0f, 360f);
        if (obj != null)
        {
            obj.Rotate(Vector3.left, randomRotation);
        }
        else
        {
            Debug.LogError("obj == null");
        }
    }
}
