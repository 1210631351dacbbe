using System;
using System.Collections.Generic;

/// <summary>
/// Model for the Undo and Redo Action : this will be saved/stored for record
/// </summary>
namespace Match3Editor
{
    [Serializable]
    public class UndoRedoData
    {
        public object target;
        public OperationType type;
        public object oldValue;
        public object newValue;
        /// <summary>
        /// Payloads are plain objects, so each operation type stores its own data.
        /// </summary>
        public object customData1;
        public object customData2;
    }

    public class UndoRedoLogData
    {
        public List<UndoRedoData> operationList = new List<UndoRedoData>();
        /// <summary>
        /// Starts at -1, which points at no entry of the empty list.
        /// </summary>
        public int currentStateIndex = -1;
    }
}
