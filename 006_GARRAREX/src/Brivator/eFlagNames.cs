/// <summary>
/// Country flags by ISO 3166 alpha-3 code (GER for Germany); a profile's "From" and a group's
/// language show one. NONE is no flag; MAX ends the list.
/// </summary>
public enum eFlagNames
{
	NONE,
	GBR,
	USA,
	CAN,
	AUS,
	FRA,
	GER,
	ITA,
	ESP,
	PRT,
	BRA,
	MEX,
	RUS,
	JPN,
	KOR,
	CHN,
	TWN,
	ARE,
	IDN,
	MAX
}
