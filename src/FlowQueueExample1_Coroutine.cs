/*
 * Drives one cube through a list of target positions and colors by queueing a move coroutine and a
 * color-fade coroutine for each step on the flow queue operator. Scheduling runs on Start and
 * subscribes itself to the operator's OnCompleted, so each time the queue finishes, the whole
 * sequence is queued again. The step count is the shorter length of MoveToPositions and
 * TargetColors.
 */
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public class FlowQueueExample1_Coroutine : MonoBehaviour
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

    void SceduleOperations()
    {

        var op = flowQueueOperator.GetOperator();
        if (op == null)
        {
            Debug.LogError("Queue operator == null");
            return;
        }

        // Unsubscribing before subscribing at the end keeps a single handler, so repeated
        // completions don't stack duplicate schedulings.
        op.OnCompleted -= SceduleOperations;

        for (int i = 0; i < System.Math.Min(MoveToPositions.Length, TargetColors.Length); i++)
        {
            // The move and the color fade of step i both use i as their priority.
            var flowMove = new CoroutineFlowOperation(MoveTo(Cube1, MoveToPositions[i]), i, MonoSingleton<CharmKing>.Instance);

            op.AddOperation(flowMove);

            var flowColor = new CoroutineFlowOperation(ChangeColor(this.Cube1.gameObject, TargetColors[i]), i, MonoSingleton<CharmKing>.Instance);

            op.AddOperation(flowColor);
        }
        op.OnCompleted += SceduleOperations;
    }

    IEnumerator MoveTo(Transform obj, Transform to)
    {
        float progress = 0.0f;
        Vector3 from = obj.position;
        if (PringTaskLogs)
        {
            Debug.Log("MoveFromTo started: " + obj.name + " from: " + from + " to: " + to);
        }

        // Progress grows by frame time, so the lerp takes about one second, and the final
        // assignment snaps exactly onto the target after progress passes 1.
        while (progress <= 1.0f)
        {
            obj.position = Vector3.Lerp(from, to.position, progress);
            progress += Time.deltaTime;
            yield return null;
        }

        obj.position = to.position;
        if (PringTaskLogs)
        {
            Debug.Log("MoveFromTo finished: " + obj.name + " from: " + from + " to: " + to);
        }
    }

    IEnumerator ChangeColor(GameObject obj, Color color)
    {

        if (PringTaskLogs)
        {
            Debug.Log("ChangeColorTo started: " + obj.name + " color: " + color);
        }

        float progress = 0.0f;


        var material = obj.GetComponent<Renderer>();
        var colorFrom = material ? material.sharedMaterial.color : Color.white;

        if (material)
        {
            while (progress <= 1.0f)
            {
                material.sharedMaterial.color = Color.Lerp(colorFrom, color, progress);
                // The factor of 5 makes the fade last about 0.2 seconds. It edits the shared
                // material, so every renderer using that material changes.
                progress += Time.deltaTime * 5.0f;

                yield return null;
            }
        }
        else
        {
            Debug.LogError("Renderer == null");
        }

        yield return null;

        if (PringTaskLogs)
        {
            Debug.Log("ChangeColorTo finished: " + obj.name + " color: " + color);
        }
    }
}
