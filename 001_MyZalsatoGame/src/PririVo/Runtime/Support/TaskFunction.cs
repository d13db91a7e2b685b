/*
 * Delegate type for a method with no parameters or return value.
 */
namespace PririVo.Runtime.Support
{
    public delegate void TaskFunction();
}
