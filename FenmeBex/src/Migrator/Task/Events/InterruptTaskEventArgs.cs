/*
 * An empty EventArgs subclass, so handlers get nothing beyond the sender and the event itself.
 */
using System;



namespace FenmeBex.Migrator.Task.Events
{
    public class InterruptTaskEventArgs: EventArgs
    {
        
       public InterruptTaskEventArgs( )
        {
          
        }
    }
}
