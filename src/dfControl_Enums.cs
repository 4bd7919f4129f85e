using UnityEngine;
using System;

public enum dfControlOrientation
{
	Horizontal,
	Vertical
}
public enum dfDragDropState 
{
	None, 

	Dragging, 

	Dropped, 

	Denied, 

	Cancelled, 
	
	CancelledNoTarget
	
}

public enum dfFillDirection 
{ 
	  Horizontal, 
	  
	  Vertical, 
}

public enum dfIntersectionType : int 
{
	None,
	Inside, 
	Intersecting
}

/// <summary>
/// None is 0 and the codes take values in declared order. Inserting one shifts every later value,
/// including any that are stored.
/// </summary>
public enum dfLanguageCode 
{
	None, 
	AB, 
	AA, 
	AF, 
	SQ, 
	AM, 
	AR, 
	AN, 
	HY, 
	AS, 
	AE, 
	AY, 
	AZ, 
	BA, 
	EU, 
	BE, 
	BN, 
	BH, 
	BI, 
	BS, 
	BR, 
	BG, 
	MY, 
	CA, 
	CH, 
	CE, 
	ZH, 
	CU, 
	CV, 
	KW, 
	CO, 
	HR, 
	CS, 
	DA, 
	DV, 
	NL, 
	DZ, 
	EN, 
	EO, 
	ET, 
	FO, 
	FJ, 
	FI, 
	FR, 
	GD, 
	GL, 
	KA, 
	DE, 
	EL, 
	GN, 
	GU, 
	HT, 
	HA, 
	HE, 
	HZ, 
	HI, 
	HO, 
	HU, 
	IS, 
	IO, 
	ID, 
	IA, 
	IE, 
	IU, 
	IK, 
	GA, 
	IT, 
	JA, 
	JV, 
	KL, 
	KN, 
	KS, 
	KK, 
	KM, 
	KI, 
	RW, 
	KY, 
	KV, 
	KO, 
	KJ, 
	KU, 
	LO, 
	LA, 
	LV, 
	LI, 
	LN, 
	LT, 
	LB, 
	MK, 
	MG, 
	MS, 
	ML, 
	MT, 
	GV, 
	MI, 
	MR, 
	MH, 
	MO, 
	MN, 
	NA, 
	NV, 
	ND, 
	NR, 
	NG, 
	NE, 
	SE, 
	NO, 
	NB, 
	NN, 
	NY, 
	OC, 
	OR, 
	OM, 
	OS, 
	PI, 
	PA, 
	FA, 
	PL, 
	PT, 
	PS, 
	QU, 
	RM, 
	RO, 
	RN, 
	RU, 
	SM, 
	SG, 
	SA, 
	SC, 
	SH, 
	SR, 
	SN, 
	II, 
	SD, 
	SI, 
	SK, 
	SL, 
	SO, 
	ST, 
	ES, 
	SU, 
	SW, 
	SS, 
	SV, 
	TL, 
	TY, 
	TG, 
	TA, 
	TT, 
	TE, 
	TH, 
	BO, 
	TI, 
	TO, 
	TS, 
	TN, 
	TR, 
	TK, 
	TW, 
	UG, 
	UK, 
	UR, 
	UZ, 
	VI, 
	VO, 
	WA, 
	CY, 
	FY, 
	WO, 
	XH, 
	YI, 
	YO, 
	ZA, 
	ZU
	
}

public enum dfMarkupDisplayType 
{
	inline, 
	block, 
	listItem, 
	inlineBlock, 
	table, 
	inlineTable, 
	tableRowGroup, 
	tableHeaderGroup, 
	tableFooterGroup, 
	tableRow, 
	tableColumnGroup, 
	tableColumn, 
	tableCell, 
	tableCaption, 
	none, 
	inherit
	
}

public enum dfMarkupTextAlign 
{ 
	  Left, 
	  
	  Right, 
	  
	  Center, 
	  
	  Justify 
}

public enum dfMarkupTextDecoration
{
	None,
	Underline,
	Overline,
	LineThrough
}

public enum dfMarkupTokenType 
{ 
	  Invalid, 
	  
	  Text, 
	  
	  Whitespace, 
	  
	  Newline, 
	  
	  StartTag, 
	  
	  EndTag 
}

/// <summary>
/// None is last with value 4, so an unset field defaults to Baseline.
/// </summary>
public enum dfMarkupVerticalAlign 
{
	Baseline, 
	
	Top, 
	
	Middle, 
	
	Bottom, 
	
	None
}

public enum dfMobileKeyboardTrigger 
{ 
	  Manual, 
	  
	  ShowOnFocus, 
	  
	  ShowOnClick 
}

/// <summary>
/// The values are powers of two, so buttons combine with bitwise OR. For example, Left | Right is
/// 3.
/// </summary>
[System.Flags]
public enum dfMouseButtons
{
	None = 0,

	Left = 1,

	Right = 2,

	Middle = 4

}

public enum dfPivotPoint
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}

/// <summary>
/// Stretch is 0 and so is the default.
/// </summary>
public enum dfProgressFillMode
{
	/// <summary>
	/// The background image will be stretched 
	/// to fill the width or height of the control
	/// </summary>
	Stretch,

	/// <summary>
	/// Once the background image is scaled to the size 
	/// of the control, additional pixels will be clipped
	/// from the background to bring it in line with the 
	/// inset values
	/// </summary>
	Fill

}

/// <summary>
/// FlipHorizontal | FlipVertical is 3 and flips both ways.
/// </summary>
[Flags()]
public enum dfSpriteFlip
{
	None = 0,

	FlipHorizontal = 1,

	FlipVertical = 2

}

public enum dfTextScaleMode
{
	/// <summary>
	/// The text will be displayed at its native size
	/// </summary>
	None,

	/// <summary>
	/// The font size of the text will be determined
	/// by the size of the control containing the text.
	/// </summary>
	ControlSize,

	/// <summary>
	/// The font size of the text will be determined by
	/// the size of the (partial) screen that is used to 
	/// display the user interface.
	/// </summary>
	ScreenResolution
}

public enum dfTweenLoopType
{
	Once,

	Loop,

	PingPong
}

/// <summary>
/// All is 15, the four edges together. The centering and Proportional bits start at 64, leaving 16
/// and 32 unused. For example, Top | Left is 5.
/// </summary>
[Flags()]
public enum dfAnchorStyle
{

	Top = 1,

	Bottom = 2,

	Left = 4,

	Right = 8,

	All = Top | Bottom | Left | Right,

	CenterHorizontal = 64,

	CenterVertical = 128,

	Proportional = 256,

	None = 0,
}

public enum dfVerticalAlignment
{
	
	/// <summary>
	/// The control will be aligned to the top of its parent container
	/// </summary>
	Top,
	
	/// <summary>
	/// The control will be positioned to that its vertical center coincides
	/// with the vertical center of its parent container
	/// </summary>
	Middle,
	
	/// <summary>
	/// The control will be positioned to that the bottom edge coincides
	/// with the bottom edge of its parent container
	/// </summary>
	Bottom
	
}
