/*
 * Delegate type for a callback taking a Task and an Exception.
 */
using System;

namespace PririVo.Runtime.Support
{
    public delegate void TaskComplete(Task task, Exception error);
}
