/*
 * Animates several cubes: each round queues a move task and a color-fade task for every cube
 * through the flow queue component. It then reorders the colors via RandomizeOrder and toggles
 * which block of MoveToPositions the next round targets. Subscribing to the operator's OnCompleted
 * repeats this every time the operator completes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;
using Task = SharedCore.Task;

public class FlowQueueExample2_Task : MonoBehaviour
{
    [Header("Priority")]
    public int MoveOperationPriority = 1;
    public int ColorOperationPriority = 2;
    public FlowQueueBaseComponent flowQueueOperator;
    public Transform[] Cubes;
    public Transform[] MoveToPositions;
    public Color[] TargetColors;

    [Header("Debug")]
    public bool PringTaskLogs;

    /// <summary>
    /// Toggles each round between the first block of positions and the last one.
    /// </summary>
    private bool _movePositionSwitch;

    // Use this for initialization
    public void Start()
    {
        SceduleOperations();
    }

    private void SceduleOperations()
    {
        var op = flowQueueOperator.GetOperator();
        if (op == null)
        {
            Debug.LogError("Queue operator == null");
            return;
        }

        op.OnCompleted -= SceduleOperations;

        // TargetColors caps the cube count. MoveToPositions must hold at least Cubes.Length
        // entries for the indexing below to stay in range.
        for (int i = 0; i < Mathf.Min( TargetColors.Length, Cubes.Length); i++)
        {
            // Example: 3 cubes and 6 positions give an offset of 6/3-1 = 1 when switched, so cube
            // i goes to position i+3; otherwise it goes to position i.
            int offset = _movePositionSwitch ? (MoveToPositions.Length / Cubes.Length) - 1 : 0;
            // Even-indexed cubes move with MoveOperationPriority and odd ones with
            // ColorOperationPriority; every color fade uses ColorOperationPriority.
            var flowMove = new TaskFlowOperation(MoveTo(Cubes[i], MoveToPositions[i + Cubes.Length * offset]), (i % 2 == 0 ) ? MoveOperationPriority : ColorOperationPriority);

            flowQueueOperator.AddOperation(flowMove);

            var flowColor = new TaskFlowOperation(ChangeColor(Cubes[i].gameObject, TargetColors[i]), ColorOperationPriority);

            flowQueueOperator.AddOperation(flowColor);
        }

        // Colors are reordered after queueing, so the next round may pair cubes with other colors.
        // The tasks already queued keep the colors passed to them.
        TargetColors = TargetColors.RandomizeOrder().ToArray();
        _movePositionSwitch = !_movePositionSwitch;

        op.OnCompleted += SceduleOperations;
    }

    Task MoveTo(Transform obj, Transform to)
    {
        var progress = new ObservableValue<double>(0, false);

        var task = new Task("MoveTo_" + obj.name + "_to-position_" + to, (t, dt) =>
        {

            // Reading the current position every tick makes each lerp step relative to where the
            // cube now is, so the movement slows near the target.
            Vector3 from = obj.position;
            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> MoveFromTo started: " + obj.name + " from: " + from + " to: " + to + "</color>");

            }
            if (progress.Value <= 1.0f)
            {
                var newPosition = Vector3.Lerp(from, to.position, (float)progress.Value);
                obj.position = newPosition;

                // Progress advances by dt, so the move ends once about one second of ticks has
                // accumulated.
                progress.Value += dt;
                if (PringTaskLogs)
                {
                   Debug.LogFormat("<color=blue> MoveTo. Setting position of obj: " + obj.name + " to: " + newPosition + "Updating progress: " +progress.Value+ " dt: " + dt + "</color>");
                }
                return false;
            }
            else
            {
                obj.position = to.position;
                if (PringTaskLogs)
                {
                    Debug.LogFormat("<color=red> MoveFromTo finished: " + obj.name + " from: " + from + " to: " + to +"</color>");

                }
                return true;
            }

        }, restartOnSameTargetId: true);

        task.onException += (t, ex) =>
        {
            Debug.LogException(ex);
        };
        return task;
    }

    Task ChangeColor(GameObject obj, Color color)
    {
        var progress = new ObservableValue<double>(0, false);


        // The start color is captured when the task is built. With no Renderer it stays white, and
        // the task finishes after logging an error.
        Renderer material = obj.GetComponent<Renderer>();
        Color colorFrom = Color.white;

        if (material)
        {
            colorFrom = material.sharedMaterial.color;
        }

        var task = new Task("ChangeColor_" + obj.name + "_to-color_" + color, (t, dt) =>
        {

            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> ChangeColorTo started: " + obj.name + " color: " + color + "</color>");
            }

            if (material)
            {
                if (progress.Value <= 1.0f)
                {

                    material.sharedMaterial.color = Color.Lerp(colorFrom, color, (float)progress.Value);
                    // There is no multiplier here, unlike the first task example, so this fade
                    // takes about one second.
                    progress.Value += dt;
                    if (PringTaskLogs)
                    {
                        Debug.LogFormat("<color=blue> ChangeColor. Updating progress: "+progress.Value+" dt: " + dt + "</color>");
                    }
                    return false;
                }
            }
            else
            {
                Debug.LogError("Renderer == null");
            }


            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> ChangeColorTo finished: " + obj.name + " color: " + color + "</color>");
            }
            
            if (material)
            {
                // The last step assigns through material rather than sharedMaterial, which in
                // Unity gives this renderer its own material instance.
                material.material.color = color;
            }
            return true;

        }, restartOnSameTargetId: true);


        task.onException += (t, ex) =>
        {
            Debug.LogException(ex);
        };
        return task;
    }
}
