/*
 * Keeps one process-wide object through which callers ask for the export or import form to be
 * shown. Whatever code assigns the two handler delegates decides what showing a form means. Each
 * Show method passes its three initial checkbox flags straight to its delegate, and a call made
 * while that delegate is unset does nothing.
 */
namespace DalleZo.Avalanche
{
	//------------------------------------------------------------
	public class ImportExportUserDataHandlers
	{
		private static ImportExportUserDataHandlers instance = null;

		public ShowImportExportFormDelegate ShowExportFormHandler;
		public ShowImportExportFormDelegate ShowImportFormHandler;

		private static readonly object padlock = new object();

		private ImportExportUserDataHandlers()
		{
		}

		public static ImportExportUserDataHandlers Instance
		{
			get
			{
				// The lock makes concurrent first reads of Instance create exactly one object.
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new ImportExportUserDataHandlers();
					}
					return instance;
				}
			}
		}

		public void ShowExportForm(bool initialCheckExternalData, bool initialCheckExpressionShortcuts, bool initialCheckTimeTemplates)
		{
			// If no handler has been assigned yet, the request is dropped without error.
			if (this.ShowExportFormHandler != null)
			{
				this.ShowExportFormHandler(
					initialCheckExternalData,
					initialCheckExpressionShortcuts,
					initialCheckTimeTemplates);
			}

		}

		public void ShowImportForm(bool initialCheckExternalData, bool initialCheckExpressionShortcuts, bool initialCheckTimeTemplates)
		{
			if (this.ShowImportFormHandler != null)
			{
				this.ShowImportFormHandler(
					initialCheckExternalData,
					initialCheckExpressionShortcuts,
					initialCheckTimeTemplates);
			}

		}


	}

}
