/*
 * Tabulates the running integral of a function by the trapezoid rule at steps+1 evenly spaced
 * points, with Total as the full integral. Evaluate answers queries by linear interpolation
 * between table entries.
 */
using System;
using UnityEngine;

public class IntegrateFunc
{
    private Func<float, float> _func;
    private float[] _values;
    private float _from;
    private float _to;

    public float Total { get { return _values[_values.Length - 1]; } }

    public IntegrateFunc(Func<float, float> func, float from, float to, int steps)
    {
        _values = new float[steps + 1];
        _func = func;
        _from = from;
        _to = to;

        ComputeValues();
    }

    private void ComputeValues()
    {
        int steps = _values.Length;
        float step = (_to - _from) / (steps - 1);

        float from = _func(_from);
        float sum = 0f;
        _values[0] = 0f;
        for (int i = 1; i < steps; i++)
        {
            float pos = _from + i * step;
            float to = _func(pos);
            // For f(x)=1 from 0 to 2 with 4 steps, step is 0.5 and the table becomes 0, 0.5, 1,
            // 1.5, 2.
            sum += step * (to + from) / 2f;
            from = to;
            _values[i] = sum;
        }
    }

    public float Evaluate(float x)
    {
        float t = Mathf.InverseLerp(_from, _to, x);
        // x is clamped into range by InverseLerp. For x=0.75 in the example above, t*4 is 1.5, so
        // entries 1 and 2 are blended half and half to give 0.75. At x=_to the index is the last
        // entry, which is returned directly.
        int right = (int)((t * (_values.Length - 1)));
        int left = right + 1;

        if (right >= _values.Length)
            return Total;

        if (left == right || left >= _values.Length)
            return _values[right];
        
        float lerp = Mathf.InverseLerp(right, left, t * (_values.Length - 1));
        return _values[right] * (1f - lerp) + _values[left] * lerp;
    }
}
