/*
 * Runs the same scheduling loop as the coroutine example, but each step is a SharedCore.Task whose
 * per-tick callback receives the elapsed time and returns true once finished. Move and color tasks
 * are wrapped in TaskFlowOperation and added through the queue component. SceduleOperations
 * subscribes to the operator's OnCompleted, so the sequence is queued again whenever the operator
 * completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using UnityEngine;
using Task = SharedCore.Task;

public class FlowQueueExample1_Task : MonoBehaviour
{
    public FlowQueueBaseComponent flowQueueOperator;
    public Transform Cube1;
    public Transform[] MoveToPositions;
    public Color[] TargetColors;
    [Header("Debug")]
    public bool PringTaskLogs;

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

        // Removing first keeps a single handler even though this method runs again on every
        // completion.
        op.OnCompleted -= SceduleOperations;

        for (int i = 0; i < System.Math.Min(MoveToPositions.Length, TargetColors.Length); i++)
        {
            // The move of step i uses priority i while its color fade uses i*2; for step 0 both
            // are 0, and for step 3 they are 3 and 6.
            var flowMove = new TaskFlowOperation(MoveTo(Cube1, MoveToPositions[i]), i);

            flowQueueOperator.AddOperation(flowMove);

            var flowColor = new TaskFlowOperation(ChangeColor(Cube1.gameObject, TargetColors[i]), i *2);

            flowQueueOperator.AddOperation(flowColor);
        }
        op.OnCompleted += SceduleOperations;
    }

    Task MoveTo(Transform obj, Transform to)
    {
        // Progress lives outside the callback so that it persists across ticks of this task.
        var progress = new ObservableValue<double>(0, false);

        var task = new Task("MoveTo_" + obj.name + "_to-position_" + to, (t, dt) =>
        {
            // The start point is re-read each tick, so every call lerps from the current position.
            // At progress 0.5 the cube covers half of the remaining distance, slowing as it nears
            // the target.
            Vector3 from = obj.position;
            if (PringTaskLogs)
            {
                Debug.LogFormat("<color=red> MoveFromTo started: " + obj.name + " from: " + from + " to: " + to + "</color>");

            }
            if (progress.Value <= 1.0f)
            {
                var newPosition = Vector3.Lerp(from, to.position, (float)progress.Value);
                obj.position = newPosition;
                if (PringTaskLogs)
                {
                    Debug.LogFormat("<color=blue> MoveTo. Setting position of obj: " + obj.name + " to: " + newPosition + " Updating progress: " + progress.Value + " dt: " + dt + "</color>");
                }
                // Returning false keeps the task running; progress grows by dt, so the move ends
                // after about one second.
                progress.Value += dt;
                return false;
            }
            else
            {
                // Snaps onto the exact target, because the last lerp used a progress at or below
                // 1.
                obj.position = to.position;

                if (PringTaskLogs)
                {
                    Debug.LogFormat("<color=red> MoveFromTo finished: " + obj.name + " from: " + from + " to: " + to + "</color>");

                }
                return true;
            }

        }, restartOnSameTargetId:true);

        task.onException += (t, ex) =>
        {
            Debug.LogException(ex);
        };
        return task;
    }

    Task ChangeColor(GameObject obj, Color color)
    {
        var progress = new ObservableValue<double>(0, false);


        // The start color is sampled when the task is built, not when it first runs, and defaults
        // to white without a Renderer.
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
                    // The factor of 5 makes the fade complete in about 0.2 seconds.
                    progress.Value += dt * 5.0f;
                    if (PringTaskLogs)
                    {
                        Debug.LogFormat("<color=blue> ChangeColor. Updating progress: " + progress.Value + " dt: " + dt + "</color>");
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
            
            // Sets the exact target color, since the last lerp stopped short of it. Without a
            // Renderer, the task logs an error and finishes on its first tick.
            if (material)
            {
                material.sharedMaterial.color = color;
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
