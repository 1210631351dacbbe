/*
 * Base for bomb chip logic; replaced-chip setup does nothing by default.
 */
using UnityEngine;

using Berry.Utils;

public abstract class IBomb: IChipLogic
{
    public virtual void InitializeWithReplacedChip(Chip chip)
    {
        // override me.
        // デフォルトの実装としては「何もしない」を想定している
    }
}
