/*
 * Holds fixed lookup tables for avatar editing: which slots can be adjusted and in which ways,
 * per-gender numeric ranges for each adjustable slot, camera framing presets for two views, and
 * string lists that group slots by behaviour. Every member is static. The tables are built once,
 * when the class is first touched, so all callers share the same list instances and any change
 * made through a public field is seen by every later reader. The enum tables are keyed by
 * AvakinEnums.eSlots, while the string lists and the two lookup methods take slot names;
 * GetBodySetting links the two through AvakinEnums.GetName. GetLocalisationKey maps an enum slot
 * to a text key and falls back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AvakinBody;
using UnityEngine;

public class EAConstants
{
	/// <summary>
	/// Slots whose items take two colours. Only hair and hair2 are listed. Membership is checked by
	/// enum value, so no name spelling is involved.
	/// </summary>
	public static List<AvakinEnums.eSlots> ItemsWithTwoColours;

	/// <summary>
	/// Maps a slot to the adjustments offered for it. Slots that are not keys have no entry at all,
	/// so a caller using the indexer instead of TryGetValue or ContainsKey gets a
	/// KeyNotFoundException for them. Ears, for example, have rows in both body tables but no key
	/// here.
	/// </summary>
	public static Dictionary<AvakinEnums.eSlots, List<EditableAvakin.DetailType>> ModifableSlots;

	/// <summary>
	/// C# runs this body once, before the first static member is used, and only after every static
	/// field initializer in the class has run. The body tables below are therefore already built
	/// when this dictionary is filled, even though they appear later in the text.
	/// </summary>
	static EAConstants()
	{
		ItemsWithTwoColours = new List<AvakinEnums.eSlots>
		{
			AvakinEnums.eSlots.hair,
			AvakinEnums.eSlots.hair2
		};
		// The dictionary is filled in a local and handed to ModifableSlots in one assignment at
		// the end. Dictionary.Add throws ArgumentException on a repeated key, so each slot may be
		// added only once; a duplicate would fail the whole type initialisation.
		Dictionary<AvakinEnums.eSlots, List<EditableAvakin.DetailType>> dictionary = new Dictionary<AvakinEnums.eSlots, List<EditableAvakin.DetailType>>();
		// The seven accessory slots, hands through back, all get the same five adjustments: X, Y,
		// Scale, Rotation and Alpha.
		dictionary.Add(AvakinEnums.eSlots.hands, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.handacc, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.glasses, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.hat, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.headwear, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.neck, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.back, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		// Head is the most restricted slot: it gets Scale only, with no X, Y, Rotation or Alpha.
		dictionary.Add(AvakinEnums.eSlots.head, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.Scale
		});
		// Eyes get every adjustment the accessories have except Alpha.
		dictionary.Add(AvakinEnums.eSlots.eyes, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation
		});
		// Mouths, like contour below, get only Y and Scale.
		dictionary.Add(AvakinEnums.eSlots.mouths, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale
		});
		// Eyebrows are the one face slot given the same full set of five adjustments as the
		// accessories.
		dictionary.Add(AvakinEnums.eSlots.eyebrows, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.X,
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale,
			EditableAvakin.DetailType.Rotation,
			EditableAvakin.DetailType.Alpha
		});
		dictionary.Add(AvakinEnums.eSlots.contour, new List<EditableAvakin.DetailType>
		{
			EditableAvakin.DetailType.Y,
			EditableAvakin.DetailType.Scale
		});
		// This is the only point where ModifableSlots is set, and it happens before any caller can
		// read it.
		ModifableSlots = dictionary;
	}

	/// <summary>
	/// Female numeric table, with one row per slot and ten floats after the slot. In every row the
	/// floats form five adjacent pairs in which the first never exceeds the second, for example
	/// eyebrows (-0.3, 2.5), (-0.8, 0.1), (-0.04, 0.04), (-16, 5), (0, 1). Some pairs have no
	/// width, such as ears (1, 1) or head (0, 0). Only GetBodySetting reads this list.
	/// </summary>
	private static List<AvakinBodySetting> m_AvakinBodySettingsFemale = new List<AvakinBodySetting>
	{
		new AvakinBodySetting(AvakinEnums.eSlots.eyes, -0.35f, 0.35f, -0.35f, 0.35f, 0f, 0.05f, -24f, 14f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.ears, -0.35f, 0.35f, -0.35f, 0.35f, 1f, 1f, -24f, 14f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.eyebrows, -0.3f, 2.5f, -0.8f, 0.1f, -0.04f, 0.04f, -16f, 5f, 0f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.mouths, 0f, 0f, -0.45f, 0.45f, -0.05f, 0.05f, 0f, 0f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.head, 0f, 0f, 0f, 0f, 0.9f, 1.35f, 0f, 0f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.contour, -0.2f, 0.2f, -0.1f, 0.1f, -0.9f, 0.9f, -90f, 90f, 0f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.hands, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.handacc, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.glasses, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.hat, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.headwear, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.neck, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.back, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 1.2f, -180f, 180f, -0.25f, 0.25f)
	};

	/// <summary>
	/// Male table with the same thirteen slots in the same order. It differs from the female table
	/// only in the eyes, eyebrows, mouths and contour rows. For example, the male mouths row is (0,
	/// 0), (-0.45, 0.9), (-0.1, 0.4) against the female (0, 0), (-0.45, 0.45), (-0.05, 0.05). The
	/// accessory rows are identical in both tables, down to back's (-2, 1.2) third pair.
	/// </summary>
	private static List<AvakinBodySetting> m_AvakinBodySettingsMale = new List<AvakinBodySetting>
	{
		new AvakinBodySetting(AvakinEnums.eSlots.eyes, -0.35f, 0.35f, -0.35f, 0.35f, -0.15f, 0.35f, -24f, 14f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.ears, -0.35f, 0.35f, -0.35f, 0.35f, 1f, 1f, -24f, 14f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.eyebrows, -0.2f, 2f, -0.8f, 0.3f, -0.03f, 0.05f, -16f, 5f, 0f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.mouths, 0f, 0f, -0.45f, 0.9f, -0.1f, 0.4f, 0f, 0f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.head, 0f, 0f, 0f, 0f, 0.9f, 1.35f, 0f, 0f, 1f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.contour, -0.2f, 0.2f, -0.03f, 0.03f, -0.04f, 0.04f, -90f, 90f, 0f, 1f),
		new AvakinBodySetting(AvakinEnums.eSlots.hands, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.handacc, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.glasses, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.hat, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.headwear, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.neck, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 2f, -180f, 180f, -0.25f, 0.25f),
		new AvakinBodySetting(AvakinEnums.eSlots.back, -0.25f, 0.25f, -0.25f, 0.25f, -2f, 1.2f, -180f, 180f, -0.25f, 0.25f)
	};

	/// <summary>
	/// Camera presets for the main editing view, one per slot, including an _INVALID row and rows
	/// for the three interaction slots. Nothing in this class reads the list, so lookup and any
	/// fallback to the _INVALID row are up to callers. Left and right tattoo rows mirror the sign
	/// of the last value, for example ShoulderLeft 80 and ShoulderRight -80, and PelvisLeft 160 and
	/// PelvisRight -160.
	/// </summary>
	public static List<CameraFocusSetting> m_CameraFocusSettings = new List<CameraFocusSetting>
	{
		new CameraFocusSetting(AvakinEnums.eSlots.ears, 0.75f, 0.35f, 1.4f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.eyes, 0.75f, 0.35f, 1.4f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.eyebrows, 0.75f, 0.35f, 1.4f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.mouths, 0.75f, 0.125f, 1.4f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.makeup, 0.75f, 0.125f, 1.4f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.contour, 0.75f, 0.125f, 1.4f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.facepaint, 0.75f, 0.125f, 1.4f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.facialhair, 0.75f, 0.8f, 1.4f, 10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.head, 0.75f, 0.25f, 1.4f, -5f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.skin, 0.75f, 2.4f, 0.9f, 10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.glasses, 0.75f, 0.35f, 1.4f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.hair, 0.75f, 0.8f, 1.4f, -5f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.rhair, 0.75f, 0.6f, 1.42f, 8f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.hat, 0.75f, 0.65f, 1.48f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.torso, 0.75f, 1f, 1.2f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.legs, 0.75f, 1.3f, 0.55f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.socks, 0.75f, 1.2f, 0.48f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.feet, 0.75f, 0.7f, 0.2f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.hands, 0.75f, 1f, 0.6f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.underwear, 0.75f, 1.15f, 1f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.outfit, 0.75f, 2.4f, 0.9f, 10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.tattoos, 0.75f, 2.1f, 0.9f, 2f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.back, 0.75f, 1.15f, 1f, 2f, 0.45f, true, 20f),
		new CameraFocusSetting(AvakinEnums.eSlots.headwear, 0.75f, 1f, 1.4f, -5f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.neck, 0.75f, 0.8f, 1.2f, -5f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots._INVALID, 0.75f, 2.1f, 0.9f, 2f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.interaction, 0.75f, 2.3f, 0.9f, 2f, 0.45f, true, 110f),
		new CameraFocusSetting(AvakinEnums.eSlots.interdance, 0.75f, 2.65f, 0.7f, 10f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.interpose, 0.75f, 2.65f, 0.7f, 10f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperNeckZtattoos, 2f, 0.8f, 1.35f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperBackZtattoos, 2f, 0.8f, 1.15f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.BackZtattoos, 2f, 0.8f, 1f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.LowerBackZtattoos, 2f, 0.8f, 0.8f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.BodyZtattoos, 2f, 1f, 1f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.ChestZtattoos, 2f, 0.7f, 1.2f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.StomachZtattoos, 2f, 0.8f, 0.75f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.MidSideLeftZtattoos, 2f, 0.8f, 0.85f, 10f, 0.45f, true, 110f),
		new CameraFocusSetting(AvakinEnums.eSlots.MidSideRightZtattoos, 2f, 0.8f, 0.85f, 10f, 0.45f, true, -110f),
		new CameraFocusSetting(AvakinEnums.eSlots.PelvisLeftZtattoos, 2f, 0.8f, 0.75f, 10f, 0.45f, true, 160f),
		new CameraFocusSetting(AvakinEnums.eSlots.PelvisRightZtattoos, 2f, 0.8f, 0.75f, 10f, 0.45f, true, -160f),
		new CameraFocusSetting(AvakinEnums.eSlots.ShoulderLeftZtattoos, 2f, 0.8f, 1.2f, 10f, 0.45f, true, 80f),
		new CameraFocusSetting(AvakinEnums.eSlots.ShoulderRightZtattoos, 2f, 0.8f, 1.2f, 10f, 0.45f, true, -80f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperArmLeftZtattoos, 2f, 0.8f, 1.1f, 10f, 0.45f, true, 100f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperArmRightZtattoos, 2f, 0.8f, 1.1f, 10f, 0.45f, true, -100f),
		new CameraFocusSetting(AvakinEnums.eSlots.ForeArmLeftZtattoos, 2f, 1f, 0.8f, 10f, 0.45f, true, 100f),
		new CameraFocusSetting(AvakinEnums.eSlots.ForeArmRightZtattoos, 2f, 1f, 0.8f, 10f, 0.45f, true, -100f),
		new CameraFocusSetting(AvakinEnums.eSlots.HandLeftZtattoos, 2f, 0.8f, 0.8f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.HandRightZtattoos, 2f, 0.8f, 0.8f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperLegLeftZtattoos, 2f, 0.8f, 0.5f, 10f, 0.45f, true, 95f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperLegRightZtattoos, 2f, 0.8f, 0.5f, 10f, 0.45f, true, -95f),
		new CameraFocusSetting(AvakinEnums.eSlots.LowerLegLeftZtattoos, 2f, 0.8f, 0.2f, 10f, 0.45f, true, 100f),
		new CameraFocusSetting(AvakinEnums.eSlots.LowerLegRightZtattoos, 2f, 0.8f, 0.2f, 10f, 0.45f, true, -100f),
		new CameraFocusSetting(AvakinEnums.eSlots.FeetZtattoos, 2f, 0.8f, 0.1f, 10f, 0.45f, true, 180f)
	};

	/// <summary>
	/// A single preset keyed _INVALID, kept apart from the lists. Its values (2.3, 0.55) differ
	/// from the _INVALID rows inside ItemPickerSettings (2.2, 0.8) and m_CameraFocusSettings (2.1,
	/// 0.9), so the three are not interchangeable.
	/// </summary>
	public static CameraFocusSetting ItemPickerFarFocusSetting = new CameraFocusSetting(AvakinEnums.eSlots._INVALID, 0.75f, 2.3f, 0.55f, 0f, 0.65f, false, 0f);

	/// <summary>
	/// Presets for the item picker view. Most face rows match the main list except for the third
	/// value, 1.37 instead of 1.4. This list also adds a bodymorphs row, which has no counterpart
	/// in m_CameraFocusSettings. Its entries are in a different order from the main list, so any
	/// lookup must search by slot rather than by index.
	/// </summary>
	public static List<CameraFocusSetting> ItemPickerSettings = new List<CameraFocusSetting>
	{
		new CameraFocusSetting(AvakinEnums.eSlots.ears, 0.75f, 0.35f, 1.37f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.eyes, 0.75f, 0.35f, 1.37f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.eyebrows, 0.75f, 0.35f, 1.37f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.mouths, 0.75f, 0.125f, 1.37f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.makeup, 0.75f, 0.125f, 1.37f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.contour, 0.75f, 0.125f, 1.37f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.facepaint, 0.75f, 0.125f, 1.37f, -10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.facialhair, 0.75f, 0.8f, 1.37f, 10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.head, 0.75f, 0.25f, 1.37f, -5f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.skin, 0.75f, 1f, 1.1f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.glasses, 0.75f, 0.35f, 1.37f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.bodymorphs, 0.75f, 1f, 1.1f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.hair, 0.75f, 0.8f, 1.29f, -5f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.rhair, 0.75f, 0.55f, 1.38f, 8f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.hat, 0.75f, 0.68f, 1.33f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.headwear, 0.75f, 0.68f, 1.33f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.back, 0.75f, 1.4f, 1.2f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.neck, 0.75f, 0.8f, 1.2f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.torso, 0.75f, 1f, 1.1f, 0f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.legs, 0.75f, 1.3f, 0.37f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.socks, 0.75f, 1.2f, 0.27f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.feet, 0.75f, 0.7f, 0.1f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.hands, 0.75f, 1f, 0.6f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.underwear, 0.75f, 1.15f, 0.85f, 2f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.outfit, 0.75f, 2.4f, 0.7f, 10f, 0.45f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.tattoos, 0.75f, 2.1f, 0.9f, 2f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots._INVALID, 0.75f, 2.2f, 0.8f, 0f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperNeckZtattoos, 2f, 0.8f, 1.35f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperBackZtattoos, 2f, 0.8f, 1.15f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.BackZtattoos, 2f, 0.8f, 1f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.LowerBackZtattoos, 2f, 0.8f, 0.8f, 10f, 0.45f, true, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.BodyZtattoos, 2f, 1f, 1f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.ChestZtattoos, 2f, 0.7f, 1.2f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.StomachZtattoos, 2f, 0.8f, 0.75f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.MidSideLeftZtattoos, 2f, 0.8f, 0.85f, 10f, 0.45f, true, 110f),
		new CameraFocusSetting(AvakinEnums.eSlots.MidSideRightZtattoos, 2f, 0.8f, 0.85f, 10f, 0.45f, true, -110f),
		new CameraFocusSetting(AvakinEnums.eSlots.PelvisLeftZtattoos, 2f, 0.8f, 0.75f, 10f, 0.45f, true, 160f),
		new CameraFocusSetting(AvakinEnums.eSlots.PelvisRightZtattoos, 2f, 0.8f, 0.75f, 10f, 0.45f, true, -160f),
		new CameraFocusSetting(AvakinEnums.eSlots.ShoulderLeftZtattoos, 2f, 0.8f, 1.2f, 10f, 0.45f, true, 80f),
		new CameraFocusSetting(AvakinEnums.eSlots.ShoulderRightZtattoos, 2f, 0.8f, 1.2f, 10f, 0.45f, true, -80f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperArmLeftZtattoos, 2f, 0.8f, 1.1f, 10f, 0.45f, true, 100f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperArmRightZtattoos, 2f, 0.8f, 1.1f, 10f, 0.45f, true, -100f),
		new CameraFocusSetting(AvakinEnums.eSlots.ForeArmLeftZtattoos, 2f, 1f, 0.8f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.ForeArmRightZtattoos, 2f, 1f, 0.8f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.HandLeftZtattoos, 2f, 0.8f, 0.8f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.HandRightZtattoos, 2f, 0.8f, 0.8f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperLegLeftZtattoos, 2f, 0.8f, 0.5f, 10f, 0.45f, true, 95f),
		new CameraFocusSetting(AvakinEnums.eSlots.UpperLegRightZtattoos, 2f, 0.8f, 0.5f, 10f, 0.45f, true, -95f),
		new CameraFocusSetting(AvakinEnums.eSlots.LowerLegLeftZtattoos, 2f, 0.8f, 0.2f, 10f, 0.45f, true, 100f),
		new CameraFocusSetting(AvakinEnums.eSlots.LowerLegRightZtattoos, 2f, 0.8f, 0.2f, 10f, 0.45f, true, -100f),
		new CameraFocusSetting(AvakinEnums.eSlots.FeetZtattoos, 2f, 0.8f, 0.1f, 10f, 0.45f, true, 180f),
		new CameraFocusSetting(AvakinEnums.eSlots.interaction, 0.75f, 2.3f, 0.9f, 2f, 0.45f, true, 110f),
		new CameraFocusSetting(AvakinEnums.eSlots.interdance, 0.75f, 2.65f, 0.7f, 10f, 0.65f, false, 0f),
		new CameraFocusSetting(AvakinEnums.eSlots.interpose, 0.75f, 2.65f, 0.7f, 10f, 0.65f, false, 0f)
	};

	/// <summary>
	/// Slot names as plain strings, in lowercase to match the enum member names. Any comparison
	/// against these is an exact, case-sensitive string match, so "Eyes" would not match "eyes".
	/// </summary>
	public static List<string> m_ReloadSlots = new List<string>
	{
		"rhair",
		"socks",
		"underwear",
		"eyebrows",
		"eyes",
		"facepaint",
		"facialhair",
		"makeup",
		"contour",
		"tattoos"
	};

	/// <summary>
	/// Names of slots that IsRemovable reports as fixed. The list is private, so that method is the
	/// only way to query it.
	/// </summary>
	private static List<string> m_UnremovableSlots = new List<string>
	{
		"skin",
		"eyes",
		"eyebrows",
		"mouths",
		"head",
		"ears",
		"bodymorphs"
	};

	/// <summary>
	/// Public slot-name list that nothing in this class reads. It overlaps heavily with
	/// m_ReloadSlots but is a separate instance, so changing one list does not change the other.
	/// </summary>
	public static List<string> SlotsThatHideOthersInPreview = new List<string>
	{
		"eyebrows",
		"eyes",
		"facepaint",
		"contour",
		"facialhair",
		"makeup",
		"rhair",
		"socks",
		"underwear",
		"tattoo"
	};

	/// <summary>
	/// Only the three face slots eyes, eyebrows and mouths are listed, and all three also appear in
	/// m_UnremovableSlots.
	/// </summary>
	public static List<string> SlotsThatAreAffectedByMood = new List<string>
	{
		"eyes",
		"eyebrows",
		"mouths"
	};

	/// <summary>
	/// Picks the table for the given gender, then returns the first row whose slot enum, turned
	/// into a name by AvakinEnums.GetName, equals slot exactly, including case. For example,
	/// (false, "mouths") returns the male mouths row. A name with no row, such as "hair" or
	/// "Mouths", makes List.Find return the default value of AvakinBodySetting, so callers must
	/// handle that case. A null slot also matches no row.
	/// </summary>
	public static AvakinBodySetting GetBodySetting(bool isFemale, string slot)
	{
		// Any false isFemale selects the male table; there is no separate neutral table.
		if (!isFemale)
		{
			return m_AvakinBodySettingsMale.Find((AvakinBodySetting x) => AvakinEnums.GetName(x.m_BodyPartName).Equals(slot));
		}
		return m_AvakinBodySettingsFemale.Find((AvakinBodySetting x) => AvakinEnums.GetName(x.m_BodyPartName).Equals(slot));
	}

	/// <summary>
	/// Reports false only for names found in m_UnremovableSlots. For example, "head" gives false
	/// and "hat" gives true. Any other string, including misspellings, different case or null, also
	/// gives true, because List.Contains simply finds no match.
	/// </summary>
	public static bool IsRemovable(string slot)
	{
		return !m_UnremovableSlots.Contains(slot);
	}

	/// <summary>
	/// Maps an enum slot to a localisation key. For most slots the key is a plain word, sometimes
	/// not the enum name itself; rhair, for example, maps to "Undercut". Slots without a case, such
	/// as hair2, bodymorphs, handacc, headwear, neck, back or _INVALID, leave the initial empty
	/// string.
	/// </summary>
	public static string GetLocalisationKey(AvakinEnums.eSlots slot)
	{
		// Starting from an empty string means unmatched slots return "" rather than null, so
		// callers can test for an empty string instead of null.
		string text = "";
		switch (slot)
		{
		case AvakinEnums.eSlots.skin:
			text = "SkinColour";
			break;
		case AvakinEnums.eSlots.hair:
			text = "Hair";
			break;
		case AvakinEnums.eSlots.head:
			text = "Head";
			break;
		case AvakinEnums.eSlots.eyes:
			text = "Eyes";
			break;
		case AvakinEnums.eSlots.mouths:
			text = "Mouths";
			break;
		case AvakinEnums.eSlots.eyebrows:
			text = "Eyebrows";
			break;
		case AvakinEnums.eSlots.ears:
			text = "Ears";
			break;
		case AvakinEnums.eSlots.makeup:
			text = "Makeup";
			break;
		case AvakinEnums.eSlots.contour:
			// Contour is the only slot that uses the longer item-picker tag form of key instead of
			// a single word.
			text = "ItemPicker_Tag_SHOPSUBTYPE_contour";
			break;
		case AvakinEnums.eSlots.facialhair:
			text = "FacialHair";
			break;
		case AvakinEnums.eSlots.rhair:
			text = "Undercut";
			break;
		case AvakinEnums.eSlots.tattoos:
			text = "Tattoos";
			break;
		// LockedBodyPartTattoos shares the "Tattoos" key with the tattoos slot, so both show the
		// same label.
		case AvakinEnums.eSlots.LockedBodyPartTattoos:
			text = "Tattoos";
			break;
		case AvakinEnums.eSlots.torso:
			text = "Torso";
			break;
		case AvakinEnums.eSlots.legs:
			text = "Legs";
			break;
		// The key here is plural ("Hats") even though the slot name is singular, so this key
		// cannot be built from the enum name.
		case AvakinEnums.eSlots.hat:
			text = "Hats";
			break;
		case AvakinEnums.eSlots.glasses:
			text = "Glasses";
			break;
		case AvakinEnums.eSlots.underwear:
			text = "Underwear";
			break;
		case AvakinEnums.eSlots.feet:
			text = "Feet";
			break;
		case AvakinEnums.eSlots.socks:
			text = "Socks";
			break;
		case AvakinEnums.eSlots.hands:
			text = "Hands";
			break;
		case AvakinEnums.eSlots.fingernails:
			text = "FingerNails";
			break;
		case AvakinEnums.eSlots.facepaint:
			text = "Facepaint";
			break;
		// The five animation slots, walk through set, share the "Animation" prefix followed by the
		// action name.
		case AvakinEnums.eSlots.walk:
			text = "AnimationWalk";
			break;
		case AvakinEnums.eSlots.sit:
			text = "AnimationSit";
			break;
		case AvakinEnums.eSlots.run:
			text = "AnimationRun";
			break;
		case AvakinEnums.eSlots.idle:
			text = "AnimationIdle";
			break;
		case AvakinEnums.eSlots.set:
			text = "AnimationSet";
			break;
		case AvakinEnums.eSlots.interaction:
			text = "Interaction";
			break;
		case AvakinEnums.eSlots.interdance:
			text = "Interdance";
			break;
		case AvakinEnums.eSlots.interpose:
			text = "Interpose";
			break;
		}
		// The result is always a non-null string: a key from the cases above, or "" for any slot
		// without a case.
		return text;
	}
}
