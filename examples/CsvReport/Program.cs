using System.Globalization;
using System.Text;
using dormeTix.Core.IO;
using dormeTix.Core.Utilities.GetOpt;

// The library's example: options with GetOpt, messages through a Logger, records from a CSV file.
//   mono CsvReport.exe [-v|--verbose] [-s SEP|--separator=SEP] FILE.csv
// Logs every record (with -v) and the column totals of the numeric fields.
LongOption[] longOptions = [new("separator", Argument.Required, 's'), new("verbose", Argument.None, 'v')];
GetOpt opt = new("CsvReport", args, "s:v", longOptions);
char separator = ',';
LogLevel level = LogLevel.Info;
while (opt.Next)
{
	switch (opt.OptionChar)
	{
		case 's': separator = opt.Argument![0]; break;
		case 'v': level = LogLevel.Debug; break;
	}
}
// An unknown option or a missing argument has been reported by GetOpt and counts in HasErrors.
if (opt.HasErrors || opt.Index != args.Length - 1)
{
	Console.Error.WriteLine("usage: CsvReport [-v] [-s SEP] FILE.csv");
	return 2;
}

using Logger log = new(new LoggerConsoleHandler(level));
using CSVFileReader csv = new(args[opt.Index], Encoding.UTF8) { Separator = separator };
if (!csv.Read())
{
	log.Error("{0}: no header", args[opt.Index]);
	return 1;
}
string[] header = [.. csv];
double[] totals = new double[header.Length];
int records = 0;
while (csv.Read())
{
	log.Debug("line {0}: {1}", csv.LineNumber, string.Join(" | ", csv));
	for (int i = 0; i < csv.Count && i < totals.Length; i++)
		totals[i] += double.TryParse(csv[i], NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : double.NaN;
	records++;
}
log.Info("{0} records", records);
for (int i = 0; i < header.Length; i++)
	if (!double.IsNaN(totals[i]))
		log.Info("total {0} = {1}", header[i], totals[i]);
return 0;
