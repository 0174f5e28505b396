using System.Linq;
using System.Collections.Generic;
using Win32;

namespace FenmeBex.WorkflowMigrator
{
    /// <summary>
    /// Represents a TaskDialog command button.
    /// </summary>
    /// <typeparam name="T">Type of the value to return.</typeparam>
    internal class TaskDialogCommandButton<T>
    {
        /// <summary>
        /// Initialize new instance of TaskDialogCommandButton.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="buttonText">Button text.</param>
        public TaskDialogCommandButton(T command, string buttonText)
        {
            // Text is required because the task dialog shows it as the button label.
            if (string.IsNullOrEmpty(buttonText))
                throw new System.ArgumentException("buttonText cannot be null or empty.");

            Command = command;
            ButtonText = buttonText;
        }

        /// <summary>
        /// Initialize new instance of TaskDialogCommandButton.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="buttonName">Button name.</param>
        /// <param name="buttonDescription">Button details.</param>
        public TaskDialogCommandButton(T command, string buttonName, string buttonDescription)
            : this(command, buttonName + "\n" + buttonDescription)
        {
            // These checks run after the chained constructor, which has already accepted the
            // joined text.
            if (string.IsNullOrEmpty(buttonName))
                throw new System.ArgumentException("buttonName cannot be null or empty.");
            if (string.IsNullOrEmpty(buttonDescription))
                throw new System.ArgumentException("buttonDescription cannot be null or empty.");
        }

        /// <summary>
        /// Command value.
        /// </summary>
        public T Command { get; private set; }
        /// <summary>
        /// Button text.
        /// </summary>
        public string ButtonText { get; private set; }
    }

    /// <summary>
    /// Represents a collection of TaskDialogCommandButton objects.
    /// </summary>
    /// <typeparam name="T">Type of the value to return.</typeparam>
    internal class TaskDialogCommandButtonCollection<T> : List<TaskDialogCommandButton<T>>
    {
        /// <summary>
        /// Adds a new instance of TaskDialogCommandButton to the end of the collection.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="buttonText">Button text.</param>
        public void Add(T command, string buttonText)
        {
            Add(new TaskDialogCommandButton<T>(command, buttonText));
        }

        /// <summary>
        /// Adds a new instance of TaskDialogCommandButton to the end of the collection.
        /// </summary>
        /// <param name="command">Command value.</param>
        /// <param name="buttonName">Button name.</param>
        /// <param name="buttonDescription">Button details.</param>
        public void Add(T command, string buttonName, string buttonDescription)
        {
            Add(new TaskDialogCommandButton<T>(command, buttonName, buttonDescription));
        }

        /// <summary>
        /// Returns the string array.
        /// </summary>
        public string[] ToStringArray()
        {
            return this.Select(x => x.ButtonText).ToArray();
        }

        /// <summary>
        /// Returns the T value on specifed TaskDlg result.
        /// </summary>
        /// <param name="result">TaskDlg result.</param>
        public T GetResult(TaskDialogInterop.TaskDialogResult result)
        {
            // Throws InvalidOperationException when no command button was pressed (for example,
            // when the dialog was cancelled), so call this only after checking for Cancel.
            return this[result.CommandButtonResult.Value].Command;
        }
    }
}
