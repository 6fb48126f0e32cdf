// Stand-in for the CSVReader snippet the game uses: splits one CSV line into its fields.
// A quoted field is kept whole (commas included) and its quotes are removed; "" inside quotes is one quote.
using System.Collections.Generic;
using System.Text;

public class CSVReader {
	public static string[] SplitCsvLine (string line) {
		List<string> fields = new List<string> ();
		StringBuilder field = new StringBuilder ();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++) {
			char c = line[i];
			if (quoted) {
				if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') {
					field.Append ('"');
					i++;
				} else if (c == '"') {
					quoted = false;
				} else {
					field.Append (c);
				}
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',') {
				fields.Add (field.ToString ());
				field.Length = 0;
			} else if (c != '\r' && c != '\n') {
				field.Append (c);
			}
		}
		fields.Add (field.ToString ());
		return fields.ToArray ();
	}
}
