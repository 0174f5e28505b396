/*
 * Three severity levels with default numbering: Ok is 0, Warning 1 and Error 2, so comparisons
 * follow that order.
 */
namespace FenmeBex.Migrator.Task.Messages
{
    public enum MessageState
    {
        Ok, Warning, Error
    }
}
