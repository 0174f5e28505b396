namespace FenmeBex.WorkflowManagement.Lists
{
	public enum UploadDocumentHistoryOption
	{
		CurrentVersionOnly = 0,
		NoVersions = CurrentVersionOnly,
		/// <summary>Upload the saved versions too, oldest first.</summary>
		Overwrite = 1
	}

	public enum SaveDocumentHistoryOption
	{
		CurrentVersionOnly = 0,
		AllVersions = 1,
		MajorVersions = 2
	}
}
