using System.Collections.Generic;

public static class DownloadNImport {

	//splits the csv text into a grid read as grid[column, line]
	//blank lines and lines starting with # (comments) are skipped, so line 0 is level 0
	public static string[,] ParseCSV (string csvText) {
		List<string[]> lines = new List<string[]> ();
		int width = 0;

		foreach (string line in csvText.Split ('\n')) {
			string trimmedLine = line.TrimEnd ('\r');
			if (trimmedLine.Trim () == string.Empty || trimmedLine.StartsWith ("#")) {
				continue;
			}

			string[] fields = CSVReader.SplitCsvLine (trimmedLine);
			lines.Add (fields);
			if (fields.Length > width) {
				width = fields.Length;
			}
		}

		string[,] grid = new string[width, lines.Count];
		for (int y = 0; y < lines.Count; y++) {
			for (int x = 0; x < lines [y].Length; x++) {
				grid [x, y] = lines [y] [x];
			}
		}
		return grid;
	}
}
