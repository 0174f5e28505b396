/*
 * Holds no fields or properties, so handlers learn only that the event was raised and by whom.
 */
using System;



namespace FenmeBex.Migrator.Task.Events
{
    public class ProgressTaskEventArgs: EventArgs
    {
        
       public ProgressTaskEventArgs( )
        {
          
        }
    }
}
