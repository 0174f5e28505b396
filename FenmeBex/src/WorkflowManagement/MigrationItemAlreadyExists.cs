namespace FenmeBex.WorkflowManagement
{
	/// <summary>
	/// What an upload or download does when its target already exists. Cancel (the default) asks:
	/// the upload throws <see cref="MigrationItemAlreadyExistsException"/>.
	/// </summary>
	public enum MigrationItemAlreadyExists
	{
		Cancel = 0,
		Overwrite,
		Rename,
		Merge,
		/// <summary>Files: overwrite the content and keep the target's history. Content types: update the existing one.</summary>
		Update,
		/// <summary>Content types: create a copy under a new name.</summary>
		Copy,
		/// <summary>Skip the item.</summary>
		NoOverwrite,
		OverwriteKeepProperties,
		/// <summary>Overwrite only when the source is newer.</summary>
		OverwriteNew,
		Ignore = NoOverwrite,
		SkipItem = NoOverwrite,
		OverwriteItem = Overwrite,
		RenameItem = Rename
	}
}
