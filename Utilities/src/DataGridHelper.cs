using System;
using System.Windows.Forms; // For clip board data
using System.Reflection;

namespace Utilities
{
	/// <summary>
	/// Description of DataGridHelper.
	/// </summary>
	public static class DataGridHelper
	{
		public static void CopyDataGridCellFromPreviousRow( DataGridView grid, int row, string columnName ) {
			string kEmpty = "";
			// Row 0 has no row above it to copy from.
			if (row < 1) { return; } // you can't copy the initial empty row
			
			string previousData = StringHelper.CellToString( grid.Rows[row-1].Cells[columnName], kEmpty );
			string currentData  = StringHelper.CellToString( grid.Rows[row].Cells[columnName], kEmpty );
			// Only fills an empty cell, so a value the user has already typed is never
			// overwritten.
			if (previousData != kEmpty && currentData == kEmpty) {
				grid.Rows[row].Cells[columnName].Value = previousData;
			} // -- end copying data --
		} // -- end method --
		
		public static bool RemoveRow( DataGridView grid, int rowIndex ) {
			try {
				if (rowIndex < 0) { Console.WriteLine("row index is less than 0"); return false; }
				// An index equal to Rows.Count gets past this check and throws on the next line;
				// the catch then returns false.
				if (rowIndex > grid.Rows.Count) { Console.WriteLine("row index is greater than number of rows -- a Blank Row"); return false; }
				
				// The new-row placeholder cannot be removed, so its cells are blanked and the
				// method reports that nothing was removed.
				if (grid.Rows[rowIndex].IsNewRow) {
					Console.WriteLine("Clearing the row");
					foreach (DataGridViewCell cell in grid.Rows[rowIndex].Cells) {
						cell.Value = "";
					} // -- next --
					return false;
				}//-- done checking if it is the row, an empty blank line at the end of the table that can't be deleted --
				
				grid.Rows.RemoveAt(rowIndex);
				return true;
			} catch { Console.WriteLine ("RemoveRow Error"); return false; }
		} // -- end method --
		
		public static string CellToString( DataGridViewCell cell, string defaultValue ) {
			try { if (cell == null) { return defaultValue; } if (cell.Value == null) { return defaultValue; } return cell.Value.ToString(); }
			catch { return defaultValue; }
		} // -- end method --
		
		public static bool IsCellEmptyOrNull( DataGridViewCell cell  ) {
			try { if (cell == null) { return true; } if (cell.Value == null) { return true; } return string.IsNullOrEmpty(cell.Value.ToString()); }
			catch { return true; }
		} // -- end method --
		
		/// <summary>
		/// If the cell value is null or empty, set it with the default
		/// </summary>
		public static void SetCellIfBlank( DataGridViewCell cell, string defaultValue ) {
			try { if (cell == null) { return; } 
				if (cell.Value == null) { cell.Value = defaultValue; return; } 
				// The cast throws for a value that is not a string; the empty catch then leaves
				// the cell unchanged.
				if (string.IsNullOrEmpty((string)cell.Value)) { cell.Value = defaultValue; } 
			} catch {} 
		} // -- end method --
		
		public static bool GetCellCheckBoxValue( DataGridViewCell cell ) {
			// The unboxing cast needs a bool value, so a checkbox cell holding another type returns
			// false here.
			if ((cell != null) && (cell is DataGridViewCheckBoxCell) && (cell.Value != null) && (cell.Value is bool) && ((bool)cell.Value == true) ) { return true; }
			return false;
		} // -- end method --

		/// <summary>
		/// DoubleBuffered is protected, so reflection is used to set it from outside the grid.
		/// </summary>
		public static void EnableDoubleBuffering( DataGridView dataGridView ) {
			// Set the value of the double-buffering style bits to true.
			typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dataGridView, new Object [] {true} );
		} // -- end method --

		public static void PasteClipboardToDataGrid( DataGridView dataGridView ) {
			string pasteString = System.Windows.Forms.Clipboard.GetText();
			if (string.IsNullOrEmpty(pasteString)) { return; }
			// Lines are split on CR, so LF-only text stays as one line; empty lines are skipped
			// later.
			string[] lines = pasteString.Replace("\r\n","\r").Split(new char[]{'\r'});
			
			Console.WriteLine("Parsing " + lines.Length.ToString() + " lines.");
			
			for ( int i = 0; i < lines.Length; i++ ) {
				DataGridViewRow dgvRow = CreateRowFromString( lines[i], dataGridView );
				if (dgvRow != null) { 
					dataGridView.Rows.Add(dgvRow);
				} // end if row is not null
			} // -- next line --
		} // -- end method --
		
		private static DataGridViewRow CreateRowFromString( string line, DataGridView dataGridView ) {
			try {
				if (string.IsNullOrEmpty(line)) { return null; }
				DataGridViewRow dgvRow = new DataGridViewRow();
				
				dgvRow = (DataGridViewRow)dataGridView.RowTemplate.Clone();
				dgvRow.CreateCells( dataGridView );
				
				string[] rowPieces;
				int pieceOffset = 0;
				
				// Strip any row selector data
				rowPieces = line.Split(new char[]{'\t'});
				// A leading empty field, such as a pasted row-header column, is skipped.
				if (string.IsNullOrEmpty(rowPieces[pieceOffset])) { pieceOffset++; } // exclude row selector marker frame if it exists
				
				// paste data, handling visible columns only
				for (int iCell = 0; iCell < dataGridView.ColumnCount; iCell++) {
					if (dataGridView.Columns[iCell].Visible) { 
						if (pieceOffset <= rowPieces.GetUpperBound(0)) { // ensure there is more data in pasted string
							if (dgvRow.Cells[iCell] is DataGridViewCheckBoxCell) {
								// A checkbox is set only by an exact "X"; any other text clears
								// it.
								dgvRow.Cells[iCell].Value = (rowPieces[pieceOffset] == "X") ? true : false; 
							} else {
								dgvRow.Cells[iCell].Value = rowPieces[pieceOffset]; 
							} // recorded boolean or string --
						} // -- end room for more data --
					// Only visible columns take a pasted field, so hidden columns keep their
					// default values.
					pieceOffset++; // don't skip invisible items though, they exist in our datamodels
					} // -- done determining if column is supposed to be transfering data or not --
				} // -- next cell --
				
				return dgvRow;
			} catch {
				return null;
			} // -- end try catch method --
		} // -- end method --
	} // -- end class --
} // -- end namespace --
