namespace PVCReportClassLibrary
{
	// Class to manage the viewing/printing/exporting of Dosimetry Checking 
	public class ClassPVCReport : ClassPVCReportData
	{
		private FormPVCReportDisplay mDisplay;

		public ClassPVCReport()
		{
			mDisplay = new FormPVCReportDisplay();
		}
		public void DisplayAsChild(System.Windows.Forms.Form cparent)
		{
			// Setting MdiParent makes the window a child of cparent; the other settings make it
			// fill the parent with no frame or control box.
			mDisplay.MdiParent = cparent;
			mDisplay.ControlBox = false;
			mDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			mDisplay.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			mDisplay.Tag = true;
		}

		public void DisplayReport()
		{
			// The display gets a copy, so later changes to this report do not alter what the
			// window shows until DisplayReport is called again.
			mDisplay.Display(this.Copy());
		}

		//
		//	Property:	Display View
		//
		// returns active display format of the report window
		public PVCSettingsClassLibrary.ClassPVCInstrumentParameters.DisplayFormat DisplayView
		{
			get
			{
				return mDisplay.Style;
			}
			set
			{
				mDisplay.Style = value;
			}
		}
	}
}
