/// <summary>
/// What a club report is about; sent to the server as its number.
/// </summary>
public enum ReportType
{
	REPORT_OTHERS = 0
}
