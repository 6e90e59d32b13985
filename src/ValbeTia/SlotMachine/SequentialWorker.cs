// Project class (was missing): runs queued steps one after another, written from its caller (Room3700CustomEffect).
using System;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Steps are queued with AddTask; StartTask runs the first one, and each step calls NextTask
    /// when it is done to run the next. A step is taken off the queue when it runs, so the worker
    /// can be filled and started again.
    /// </summary>
    public class SequentialWorker
    {
        private readonly Queue<Action> tasks = new Queue<Action>();

        public void AddTask(Action task)
        {
            tasks.Enqueue(task);
        }

        public void StartTask()
        {
            NextTask();
        }

        public void NextTask()
        {
            if (tasks.Count == 0)
                return;
            tasks.Dequeue()();
        }
    }
}
