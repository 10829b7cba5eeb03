/*
 * Supplies the fixed sample data a Unity benchmark component works from, all as instance fields
 * with initializers and no methods. It holds 35 JSON character descriptions, four animation-set
 * entries, six accessory tables split by male and female and by back, neck and headwear slot, two
 * lists of bare item ids, an empty list for Future<Download> values, and a list of path strings
 * each followed by a suffix. The initializers run when Unity constructs each component, before
 * Awake, so every instance starts with its own arrays and lists. Only m_SimulatorLODVisualizer is
 * public, so it alone takes its value from serialized scene or prefab data.
 */
using System.Collections.Generic;
using UnityEngine;
using GARRAREX;
using GARRAREX.Async;
using BrunoMikoski.DebugPanel;
using GARRAREX.Core;
using GARRAREX.Downloading;
using UnityEngine.Events;

namespace GARRAREX;

public partial class Benchmark : MonoBehaviour, IOnServiceRegistered
{

	/// <summary>
	/// Public, so Unity serializes this field and shows it in the Inspector. The true here is only
	/// the default for a newly added component: a value saved with a scene or prefab replaces it
	/// when the object loads, so changing this default leaves existing scenes as they are. Every
	/// other field here is private without [SerializeField], so Unity neither saves nor shows
	/// those. Their initializers set their contents on every construction, and edits to them reach
	/// all instances at once.
	/// </summary>
	public bool m_SimulatorLODVisualizer = true;
	
	/// <summary>
	/// Each element is one JSON object inside an escaped string, so it must go through a JSON
	/// parser before any field is read. The 35 entries (indices 0 to 34) are 15 male01 and 20
	/// female01. The name field cannot serve as a key: "new" occurs four times and one entry has an
	/// empty name. Numbers are stored as JSON strings with '.' decimals, so float.Parse under a
	/// comma-decimal culture misreads them. Heights run from 0.92 to 1.05 and include a bare "1".
	/// config is a '|'-separated token list in no fixed order. The colors keys need not match its
	/// slots: some entries give colors for slots they never list, and others list slots that have
	/// no color.
	/// </summary>
	string[] m_AvakinConfigs = new[] { "{\"version\":\"1.05\",\"name\":\"MaleB\",\"character\":\"male01\",\"config\":\"hands_skin|hair_dreyaviator|mouths_109|eyebrows_109|torso_tuxedojacket_white|legs_crotch|underwear_boxersstripe2_tint|socks_basic_grey|ears_001_basic|head_102_triangle|feet_basictrainers_tint|eyes_108|glasses_5hipstershades_tint|hat_fittedcap_tint\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.008,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"197, 107, 74, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"121, 196, 190, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"glasses\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"underwear\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"62, 10, 33, 255\"},{\"key\":\"hat\",\"color\":\"62, 10, 33, 255\"},{\"key\":\"legs\",\"color\":\"66, 20, 42, 255\"},{\"key\":\"torso\",\"color\":\"66, 20, 42, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample01\",\"character\":\"male01\",\"config\":\"ears_001_basic|hands_skin|eyes_108|eyebrows_108|mouths_108|torso_tuxedojacket_white|legs_sharpt_whitetint|feet_basictrainers_tint|underwear_boxersstripe2_tint|facialhair_daniel_stubble1|hair_legend|socks_basic_grey|head_101_oval\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"141, 92, 63, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"eyes\",\"color\":\"40, 109, 2, 255\"},{\"key\":\"facialhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"mouths\",\"color\":\"132, 56, 46, 255\"},{\"key\":\"underwear\",\"color\":\"254, 0, 1, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"legs\",\"color\":\"209, 44, 15, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"torso\",\"color\":\"209, 44, 15, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"FemaleD\",\"character\":\"female01\",\"config\":\"head_006_triangle|hands_skin|eyes_003|eyebrows_005|mouths_006|hair_dreywavy|legs_skinnyjeans_whitetint|makeup_lots|ears_001_basic|feet_dreyspring_tint|underwear_basic_tint|torso_cropstripes_peaco|facepaint_pinkbolt\",\"height\":\"0.9611354\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"83, 40, 34, 255\"},{\"key\":\"mouths\",\"color\":\"237, 88, 63, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"legs\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"105, 208, 229, 255\"},{\"key\":\"makeup\",\"color\":\"239, 105, 139, 255\"},{\"key\":\"underwear\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hat\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"208, 37, 78, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample02\",\"character\":\"female01\",\"config\":\"hair_sleek|head_001_oval|hands_skin|eyes_003|eyebrows_004|mouths_008|torso_redcarpetslim_tint|feet_stiletto_tint|underwear_strapless_tint|makeup_lots|rhair_pattern\",\"height\":\"0.96\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"199, 142, 111, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"239, 88, 35, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"121, 196, 190, 255\"},{\"key\":\"mouths\",\"color\":\"255, 117, 112, 255\"},{\"key\":\"legs\",\"color\":\"35, 70, 90, 255\"},{\"key\":\"feet\",\"color\":\"108, 41, 57, 255\"},{\"key\":\"makeup\",\"color\":\"239, 105, 139, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"underwear\",\"color\":\"254, 227, 1, 255\"},{\"key\":\"torso\",\"color\":\"45, 193, 199, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample03\",\"character\":\"female01\",\"config\":\"hair_dreywavy|head_001_oval|hands_skin|eyes_003|eyebrows_002|mouths_004|torso_leathertop_angeltint|legs_whiteshort_tint|feet_plainheels|underwear_poshbikini_brown|ears_001_basic|makeup_strong_tint|glasses_5hipstershades_tint|hat_fittedcap_tint\",\"height\":\"0.9636245\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"197, 107, 74, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"233, 128, 48, 255\"},{\"key\":\"eyebrows\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"eyes\",\"color\":\"121, 196, 190, 255\"},{\"key\":\"mouths\",\"color\":\"255, 117, 112, 255\"},{\"key\":\"legs\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"glasses\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"hat\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"underwear\",\"color\":\"124, 159, 159, 255\"},{\"key\":\"torso\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"49, 49, 49, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"new\",\"character\":\"female01\",\"config\":\"head_001_oval|hands_skin|eyes_003|eyebrows_002|mouths_004|makeup_egyptian|underwear_corset_tint|torso_islandershirt_solid|hair_dreywavy|feet_plainheels|ears_001_basic|legs_cheerskirt_tint|socks_tightsthin_tint\",\"height\":\"0.92\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"141, 92, 63, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"mouths\",\"color\":\"189, 89, 61, 255\"},{\"key\":\"makeup\",\"color\":\"254, 254, 254, 255\"},{\"key\":\"feet\",\"color\":\"0, 91, 255, 255\"},{\"key\":\"underwear\",\"color\":\"46, 100, 199, 255\"},{\"key\":\"legs\",\"color\":\"46, 100, 199, 255\"},{\"key\":\"torso\",\"color\":\"46, 100, 199, 255\"},{\"key\":\"socks\",\"color\":\"252, 252, 252, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample04\",\"character\":\"male01\",\"config\":\"ears_001_basic|head_101_oval|hands_skin|eyes_108|eyebrows_109|mouths_108|feet_basictrainers_tint|legs_sultan_tint|underwear_boxersstripe2_tint|rhair_jimmy|torso_poloshirt|glasses_5hipstershades_tint|hat_fittedcap_tint\",\"height\":\"1.04988\",\"width\":\"0\",\"headscale\":\"(1.019,1.019,1.019)\",\"eyesdetails\":\"(0.136,0.023,0.031,1.049)\",\"eyebrowsdetails\":\"(0.156,-0.399,0.001,-2.651)\",\"mouthsdetails\":\"(0.000,0.002,0.055,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"240, 169, 143, 255\"},{\"key\":\"hair\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"hair2\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"238, 167, 141, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"underwear\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"legs\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"glasses\",\"color\":\"215, 45, 45, 255\"},{\"key\":\"hat\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"torso\",\"color\":\"110, 6, 6, 255\"},{\"key\":\"feet\",\"color\":\"110, 6, 6, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample05\",\"character\":\"male01\",\"config\":\"hands_skin|eyes_106|eyebrows_102|mouths_108|underwear_hboxers|rhair_shapeup|facialhair_stubble1|glasses_5hipstershades_tint|legs_cargoshorts_saharatint|socks_tube_rainbow|feet_basictrainers_tint|hat_fittedcap_tint|hair_joel|torso_shirttie_blackchecked|ears_001_basic|head_101_oval\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"183, 126, 95, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"139, 47, 32, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"83, 40, 34, 255\"},{\"key\":\"facialhair\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"45, 198, 126, 255\"},{\"key\":\"torso\",\"color\":\"45, 198, 126, 255\"},{\"key\":\"legs\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"makeup\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"45, 198, 126, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hat\",\"color\":\"81, 95, 95, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"FemaleB\",\"character\":\"female01\",\"config\":\"hands_skin|eyes_003|eyebrows_004|mouths_004|underwear_poshbikini_brown|feet_peeptoe_tint|rhair_master|makeup_panda_tint|ears_001_basic|hair_ameerah_ting|head_001_oval|legs_skin|torso_jerseyball_blackorange|socks_midlegleop_tint|hat_baseball_heart|facepaint_stars\",\"height\":\"0.9508861\",\"width\":\"0\",\"headscale\":\"(0.997,0.997,0.997)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"244, 150, 118, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"218, 0, 33, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"176, 144, 111, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"hat\",\"color\":\"220, 106, 29, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"socks\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"220, 106, 29, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"\",\"character\":\"female01\",\"config\":\"makeup_panda_tint|head_001_oval|hands_skin|eyes_003|eyebrows_004|mouths_004|torso_overtop_tint|glasses_bigsunglass_black|feet_plainheels|underwear_longtube_tint|hair_sleek|socks_tights_black|legs_basicshorts_tint\",\"height\":\"0.9813101\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"183, 126, 95, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"77, 115, 118, 255\"},{\"key\":\"mouths\",\"color\":\"188, 89, 61, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"underwear\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"legs\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"torso\",\"color\":\"49, 49, 49, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample06\",\"character\":\"female01\",\"config\":\"hands_skin|eyes_003|eyebrows_002|mouths_007|feet_stiletto_tint|underwear_kalila_green|head_006_triangle|torso_lacedress|hair_sleek\",\"height\":\"1\",\"width\":\"0\",\"headscale\":\"(1.005,1.005,1.005)\",\"eyesdetails\":\"(-0.094,-0.300,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"199, 142, 111, 255\"},{\"key\":\"hair\",\"color\":\"254, 163, 88, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"77, 115, 118, 255\"},{\"key\":\"mouths\",\"color\":\"252, 184, 145, 255\"},{\"key\":\"legs\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"new\",\"character\":\"female01\",\"config\":\"hair_dreywavy|head_001_oval|hands_skin|eyes_003|eyebrows_002|mouths_004|torso_leathertop_stripestint|legs_baseballshort_blackorange|feet_basictrainers_tint|underwear_basic_tint|ears_001_basic|socks_fishnet_black|glasses_bigsunglass_black\",\"height\":\"0.96\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,-0.010,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"216, 154, 127, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"23, 23, 23, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"mouths\",\"color\":\"255, 102, 137, 255\"},{\"key\":\"torso\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"49, 49, 49, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"MaleA\",\"character\":\"male01\",\"config\":\"ears_001_basic|glasses_5hipstershades_tint|hands_skin|eyes_106|eyebrows_102|mouths_101|torso_shirttie_blackchecked|legs_foalboho_tint|feet_basictrainers_tint|underwear_hboxers|hair_joel|hat_fittedcap_tint|head_101_oval\",\"height\":\"1.009214\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"215, 125, 93, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"torso\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"legs\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"glasses\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"hat\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample07\",\"character\":\"male01\",\"config\":\"ears_001_basic|head_101_oval|hands_skin|eyes_101|eyebrows_108|mouths_108|torso_tuxedojacket_white|legs_whitejeans_tint|feet_casualshoes|underwear_boxers_tint|rhair_shapeup|hair_legend|glasses_6thinmetal_tint\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"199, 142, 111, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"109, 57, 43, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"83, 145, 97, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"35, 36, 51, 255\"},{\"key\":\"legs\",\"color\":\"30, 30, 30, 255\"},{\"key\":\"underwear\",\"color\":\"254, 254, 254, 255\"},{\"key\":\"glasses\",\"color\":\"35, 36, 51, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample08\",\"character\":\"female01\",\"config\":\"hair_ameerah_ting|head_001_oval|hands_skin|eyes_003|eyebrows_002|mouths_006|torso_leathertop_angeltint|legs_steampunk_tint|feet_foalboho_tint|underwear_small_black|ears_001_basic|makeup_ring0_tint\",\"height\":\"1\",\"width\":\"0\",\"headscale\":\"(0.985,0.985,0.985)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"207, 145, 122, 255\"},{\"key\":\"hair\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"hair2\",\"color\":\"203, 179, 137, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"218, 0, 33, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"88, 60, 98, 255\"},{\"key\":\"underwear\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"234, 104, 65, 255\"},{\"key\":\"legs\",\"color\":\"191, 186, 171, 255\"},{\"key\":\"torso\",\"color\":\"133, 69, 15, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample09\",\"character\":\"male01\",\"config\":\"ears_001_basic|hands_skin|eyes_101|eyebrows_108|mouths_109|legs_upslacks_tint|torso_motojacket_tint|feet_bulesneakers_tint|underwear_boxers_tint|rhair_jimmy|head_104_rectangle\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.015,-0.200,0.150,3.083)\",\"eyebrowsdetails\":\"(0.095,0.100,-0.010,1.815)\",\"mouthsdetails\":\"(0.000,-0.031,0.058,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"183, 126, 95, 255\"},{\"key\":\"hair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"172, 81, 33, 255\"},{\"key\":\"glasses\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"mouths\",\"color\":\"239, 149, 120, 255\"},{\"key\":\"rhair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"224, 155, 36, 255\"},{\"key\":\"feet\",\"color\":\"0, 0, 0, 255\"},{\"key\":\"legs\",\"color\":\"52, 33, 19, 255\"},{\"key\":\"hat\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample10\",\"character\":\"female01\",\"config\":\"hair_sweetlolita|head_006_triangle|hands_skin|eyes_108|eyebrows_004|mouths_008|feet_plainheels|underwear_basic_tint|ears_004_round|makeup_ring0_tint|torso_tietee|glasses_5hipstershades_tint|legs_basicshorts_tint|socks_long_tint|hat_baseball_orangeblack\",\"height\":\"1\",\"width\":\"0\",\"headscale\":\"(1.005,1.005,1.005)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"233, 128, 48, 255\"},{\"key\":\"hair2\",\"color\":\"233, 128, 48, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"83, 40, 34, 255\"},{\"key\":\"mouths\",\"color\":\"255, 117, 112, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"socks\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"torso\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"glasses\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"legs\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hat\",\"color\":\"252, 252, 252, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"FemaleC\",\"character\":\"female01\",\"config\":\"ears_001_basic|head_006_triangle|hands_skin|eyes_003|eyebrows_002|mouths_004|feet_basictrainers_tint|hat_fittedcap_tint|underwear_basic_tint|legs_whiteshort_blue|torso_tietee|glasses_5hipstershades_tint|hair_dreywavy\",\"height\":\"0.950826\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"223, 168, 137, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"130, 87, 6, 255\"},{\"key\":\"mouths\",\"color\":\"188, 89, 61, 255\"},{\"key\":\"torso\",\"color\":\"201, 48, 103, 255\"},{\"key\":\"legs\",\"color\":\"35, 70, 90, 255\"},{\"key\":\"feet\",\"color\":\"201, 48, 103, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hat\",\"color\":\"201, 48, 103, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample11\",\"character\":\"female01\",\"config\":\"hands_skin|makeup_high|feet_plainheels|mouths_003|eyebrows_004|eyes_003|ears_001_basic|head_001_oval|underwear_corset_tint|hair_dreywavy|torso_skin|legs_miniskirt_tint\",\"height\":\"0.9795633\",\"width\":\"0\",\"headscale\":\"(0.985,0.985,0.985)\",\"eyesdetails\":\"(-0.100,0.108,-0.004,3.347)\",\"eyebrowsdetails\":\"(-0.100,-0.546,0.001,5.000)\",\"mouthsdetails\":\"(0.000,-0.100,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"188, 117, 99, 255\"},{\"key\":\"hair\",\"color\":\"177, 127, 114, 255\"},{\"key\":\"hair2\",\"color\":\"236, 230, 214, 255\"},{\"key\":\"eyebrows\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"eyes\",\"color\":\"121, 196, 190, 255\"},{\"key\":\"mouths\",\"color\":\"255, 117, 112, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"233, 184, 154, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"187, 127, 124, 255\"},{\"key\":\"torso\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"legs\",\"color\":\"212, 202, 175, 255\"},{\"key\":\"feet\",\"color\":\"187, 127, 124, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample12\",\"character\":\"male01\",\"config\":\"ears_001_basic|legs_foalboho_tint|hands_skin|eyes_108|eyebrows_109|mouths_109|torso_dreyblazer_greytint|feet_bowling_redblue|underwear_boxers_tint|socks_basic_grey|glasses_5hipstershades_tint|hair_dreyaviator|head_101_oval|facepaint_tatto2\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.007,1.007,1.007)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"197, 107, 74, 255\"},{\"key\":\"hair\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"hair2\",\"color\":\"109, 57, 43, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"121, 196, 190, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"legs\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hat\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"torso\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"254, 254, 254, 255\"},{\"key\":\"facepaint\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample13\",\"character\":\"female01\",\"config\":\"hair_dreywavy|head_001_oval|hands_skin|eyes_108|eyebrows_002|mouths_003|torso_jerseyball_blackorange|legs_summershorts_redtint|feet_wedgeboots_brown|underwear_poshbikini_brown|makeup_lots|ears_001_basic|glasses_bigsunglass_black|socks_tights_black|hat_baseball_blueblacktint\",\"height\":\"0.9788386\",\"width\":\"0\",\"headscale\":\"(0.970,0.970,0.970)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"197, 107, 74, 255\"},{\"key\":\"hair\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"hair2\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"136, 12, 12, 255\"},{\"key\":\"makeup\",\"color\":\"153, 72, 61, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"52, 33, 19, 255\"},{\"key\":\"legs\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"hat\",\"color\":\"220, 106, 29, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"new\",\"character\":\"male01\",\"config\":\"ears_001_basic|head_101_oval|hands_skin|eyes_101|eyebrows_108|mouths_108|torso_shirttie_blackchecked|legs_crotch|feet_basictrainers_tint|underwear_boxers_tint|rhair_shapeup|facialhair_chinstrap|hair_dreyaviator|glasses_5hipstershades_tint|socks_basic_grey\",\"height\":\"0.9986336\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"216, 154, 127, 255\"},{\"key\":\"hair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"hair2\",\"color\":\"100, 69, 58, 255\"},{\"key\":\"eyebrows\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"eyes\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"facialhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"glasses\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"legs\",\"color\":\"209, 222, 216, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"torso\",\"color\":\"110, 6, 6, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample14\",\"character\":\"male01\",\"config\":\"ears_001_basic|hands_skin|eyebrows_109|eyes_109|hair_joel|mouths_102|legs_salopette_tint|feet_skullsneakers|torso_skin|socks_basic_grey|head_101_oval|hat_fittedcap_tint\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,-0.100,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"188, 117, 99, 255\"},{\"key\":\"hair\",\"color\":\"163, 140, 99, 255\"},{\"key\":\"hair2\",\"color\":\"163, 140, 99, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"legs\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"makeup\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"45, 193, 199, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hat\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"9, 56, 74, 255\"},{\"key\":\"glasses\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample15\",\"character\":\"male01\",\"config\":\"hair_dreyaviator|hands_skin|eyes_108|eyebrows_102|mouths_108|torso_openshirt_stripetint|legs_skulljeans_tint|feet_bulesneakers_tint|underwear_boxers_tint|rhair_shapeup|ears_001_basic|head_101_oval|socks_basic_grey\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"207, 145, 122, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"251, 237, 136, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"legs\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"feet\",\"color\":\"0, 0, 0, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample16\",\"character\":\"male01\",\"config\":\"ears_001_basic|head_102_triangle|hands_skin|eyes_108|eyebrows_102|mouths_108|torso_dreyoffice_blacktint|legs_sharpt_pinstripe|feet_basictrainers_tint|underwear_boxers_tint|rhair_shapeup|facialhair_daniel_stubble1|hair_messymid|glasses_5hipstershades_tint\",\"height\":\"1.01135\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"hair2\",\"color\":\"100, 69, 58, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"facialhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"215, 45, 45, 255\"},{\"key\":\"torso\",\"color\":\"150, 150, 150, 255\"},{\"key\":\"feet\",\"color\":\"25, 30, 36, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample17\",\"character\":\"female01\",\"config\":\"hair_dreywavy|head_006_triangle|hands_skin|eyes_003|eyebrows_108|mouths_006|feet_stiletto_tint|torso_zipperdress_rosetint|makeup_floral|underwear_highthong_tint|ears_001_basic\",\"height\":\"0.9630665\",\"width\":\"0\",\"headscale\":\"(0.979,0.979,0.979)\",\"eyesdetails\":\"(0.000,-0.031,0.004,1.083)\",\"eyebrowsdetails\":\"(0.000,0.000,-0.005,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.007,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"199, 142, 111, 255\"},{\"key\":\"hair\",\"color\":\"177, 127, 114, 255\"},{\"key\":\"hair2\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"eyebrows\",\"color\":\"143, 85, 69, 255\"},{\"key\":\"eyes\",\"color\":\"121, 196, 190, 255\"},{\"key\":\"mouths\",\"color\":\"255, 117, 112, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"legs\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"253, 132, 126, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"FemaleA\",\"character\":\"female01\",\"config\":\"hands_skin|eyebrows_003|eyes_003|mouths_006|head_001_oval|feet_foalboho_tint|torso_zipperdress_rosetint|underwear_basic_tint__Free|rhair_master|hair_sleek\",\"height\":\"0.9632606\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"78, 40, 31, 255\"},{\"key\":\"hair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"hair2\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"83, 40, 34, 255\"},{\"key\":\"mouths\",\"color\":\"127, 43, 32, 255\"},{\"key\":\"rhair\",\"color\":\"109, 57, 43, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"legs\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"215, 45, 45, 255\"},{\"key\":\"makeup\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"49, 1, 59, 255\"},{\"key\":\"feet\",\"color\":\"49, 1, 59, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample18\",\"character\":\"female01\",\"config\":\"hands_skin|eyes_108|eyebrows_002|mouths_006|legs_skinnyjeans_star|torso_tietee|feet_basictrainers_tint|makeup_floral|hair_sleek|underwear_highthong_tint|hat_baseball_blueblacktint|head_001_oval\",\"height\":\"0.9820878\",\"width\":\"0\",\"headscale\":\"(0.981,0.981,0.981)\",\"eyesdetails\":\"(-0.009,0.000,0.002,4.957)\",\"eyebrowsdetails\":\"(-0.100,-0.127,0.002,-3.424)\",\"mouthsdetails\":\"(0.000,0.045,-0.009,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"141, 92, 63, 255\"},{\"key\":\"hair\",\"color\":\"176, 144, 111, 255\"},{\"key\":\"hair2\",\"color\":\"79, 36, 23, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"83, 40, 34, 255\"},{\"key\":\"mouths\",\"color\":\"218, 0, 33, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"legs\",\"color\":\"216, 45, 45, 255\"},{\"key\":\"hat\",\"color\":\"216, 45, 45, 255\"},{\"key\":\"torso\",\"color\":\"216, 45, 45, 255\"},{\"key\":\"socks\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"216, 45, 45, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample19\",\"character\":\"female01\",\"config\":\"hair_shaved|head_006_triangle|hands_skin|eyes_003|eyebrows_004|mouths_004|feet_stiletto_tint|legs_basicshorts_tint|underwear_poshbikini_brown|ears_004_round|socks_fishnet_black|hat_fittedcap_tint|torso_leatherjacket_black\",\"height\":\"1\",\"width\":\"0\",\"headscale\":\"(1.001,1.001,1.001)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(-0.100,-0.337,0.004,5.000)\",\"mouthsdetails\":\"(0.000,0.100,-0.002,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"255, 102, 137, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"underwear\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"legs\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"hat\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"torso\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"makeup\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"stattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ltattoo\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"hands\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"handacc\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"glasses\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facialhair\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"facepaint\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample20\",\"character\":\"male01\",\"config\":\"ears_001_basic|head_102_triangle|hands_skin|eyes_101|eyebrows_109|mouths_102|torso_dreyblazer_greytint|legs_foalboho_tint|feet_bulesneakers_tint|underwear_boxers_tint|rhair_shapeup|facialhair_chinstrap|glasses_thinsunglass_black\",\"height\":\"1.01\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.052,-0.220,0.002,-3.428)\",\"mouthsdetails\":\"(0.000,0.007,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"hair2\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"40, 109, 2, 255\"},{\"key\":\"facialhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"mouths\",\"color\":\"179, 87, 73, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"legs\",\"color\":\"254, 254, 254, 255\"},{\"key\":\"feet\",\"color\":\"255, 255, 255, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample21\",\"character\":\"female01\",\"config\":\"hair_ameerah_ting|head_001_oval|hands_skin|eyes_003|eyebrows_002|mouths_006|torso_skin|legs_skin|feet_stiletto_tint|underwear_corset_tint|makeup_egyptian|socks_fishnet_black|ears_001_basic\",\"height\":\"0.9315557\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.192,0.000,0.013,12.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"23, 23, 23, 255\"},{\"key\":\"eyebrows\",\"color\":\"177, 127, 114, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"218, 0, 33, 255\"},{\"key\":\"makeup\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"underwear\",\"color\":\"216, 45, 45, 255\"},{\"key\":\"feet\",\"color\":\"216, 45, 45, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"MaleC\",\"character\":\"male01\",\"config\":\"ears_002_elf|head_104_rectangle|hands_skin|eyes_106|eyebrows_103|mouths_108|torso_funkytee_whitetint|legs_cargoshorts_saharatint|feet_basictrainers_tint|underwear_boxersstripe2_tint|rhair_shapeup|glasses_5hipstershades_tint|hair_ken|hat_fittedcap_tint\",\"height\":\"1.05\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.050,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"hair2\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"83, 40, 34, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"mouths\",\"color\":\"195, 107, 74, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"glasses\",\"color\":\"232, 210, 27, 255\"},{\"key\":\"ears\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"underwear\",\"color\":\"254, 0, 1, 255\"},{\"key\":\"torso\",\"color\":\"60, 198, 45, 255\"},{\"key\":\"legs\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"feet\",\"color\":\"60, 198, 45, 255\"},{\"key\":\"hat\",\"color\":\"216, 45, 45, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample22\",\"character\":\"female01\",\"config\":\"ears_001_basic|head_001_oval|hands_skin|eyes_003|eyebrows_002|mouths_003|torso_zipperdress_rosetint|feet_plainheels|underwear_basic_tint|makeup_lots|hair_dreywavy\",\"height\":\"0.9604772\",\"width\":\"0\",\"headscale\":\"(0.984,0.984,0.984)\",\"eyesdetails\":\"(-0.100,-0.011,0.003,0.000)\",\"eyebrowsdetails\":\"(-0.100,-0.187,-0.005,-5.928)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"183, 126, 95, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"176, 144, 111, 255\"},{\"key\":\"eyebrows\",\"color\":\"28, 28, 28, 255\"},{\"key\":\"eyes\",\"color\":\"77, 115, 118, 255\"},{\"key\":\"mouths\",\"color\":\"247, 81, 75, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"torso\",\"color\":\"252, 252, 252, 255\"},{\"key\":\"makeup\",\"color\":\"149, 78, 98, 255\"},{\"key\":\"feet\",\"color\":\"252, 252, 252, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"Sample23\",\"character\":\"female01\",\"config\":\"ears_001_basic|hands_skin|eyes_003|eyebrows_002|mouths_004|underwear_small_black|feet_plainheels|head_001_oval|makeup_lots|facepaint_butterfly2|socks_fishnet_black|legs_turnjeans_grey|torso_islandershirt_solid|hair_ameerah_ting\",\"height\":\"1\",\"width\":\"0\",\"headscale\":\"(0.967,0.967,0.967)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"174, 109, 73, 255\"},{\"key\":\"hair\",\"color\":\"254, 163, 88, 255\"},{\"key\":\"hair2\",\"color\":\"254, 163, 88, 255\"},{\"key\":\"eyebrows\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"eyes\",\"color\":\"31, 100, 152, 255\"},{\"key\":\"mouths\",\"color\":\"188, 89, 61, 255\"},{\"key\":\"torso\",\"color\":\"216, 45, 45, 255\"},{\"key\":\"feet\",\"color\":\"254, 0, 1, 255\"},{\"key\":\"head\",\"color\":\"255, 255, 255, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"makeup\",\"color\":\"240, 105, 140, 255\"},{\"key\":\"underwear\",\"color\":\"177, 114, 68, 255\"}]}",
"{\"version\":\"1.05\",\"name\":\"new\",\"character\":\"male01\",\"config\":\"ears_001_basic|head_101_oval|hands_skin|eyes_101|eyebrows_108|mouths_108|torso_sharpjacket_whitetint|legs_foalboho_tint|feet_basictrainers_tint|underwear_boxers_tint|rhair_shapeup|hair_legend\",\"height\":\"1.01\",\"width\":\"0\",\"headscale\":\"(1.000,1.000,1.000)\",\"eyesdetails\":\"(0.000,0.000,0.000,0.000)\",\"eyebrowsdetails\":\"(0.000,0.000,0.000,0.000)\",\"mouthsdetails\":\"(0.000,0.000,0.000,0.000)\",\"colors\":[{\"key\":\"skin\",\"color\":\"216, 154, 127, 255\"},{\"key\":\"hair\",\"color\":\"254, 195, 145, 255\"},{\"key\":\"hair2\",\"color\":\"100, 69, 58, 255\"},{\"key\":\"eyebrows\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"eyes\",\"color\":\"116, 69, 56, 255\"},{\"key\":\"torso\",\"color\":\"49, 49, 49, 255\"},{\"key\":\"mouths\",\"color\":\"186, 95, 90, 255\"},{\"key\":\"rhair\",\"color\":\"65, 40, 36, 255\"},{\"key\":\"legs\",\"color\":\"51, 50, 55, 255\"},{\"key\":\"feet\",\"color\":\"49, 49, 49, 255\"}]}"};
	
	/// <summary>
	/// Holds four animation-set entries, each built with the slot string "set" and then given an
	/// ItemId and a BundleName through the object initializer, so the constructor runs before both
	/// assignments. Each BundleName starts with that same slot word and an underscore, then a name,
	/// then "-bundle", as in set_zombie-bundle. The array is private, unserialized and mutable:
	/// elements can be replaced at runtime, but each new component starts again from these four,
	/// with valid indices 0 to 3.
	/// </summary>
	AnimationDetails[] m_AnimationSets = new AnimationDetails[]
	{
		new AnimationDetails("set")
		{
			// The ItemIds in this array are 12 characters of upper-case letters and digits,
			// shorter than the 16-character ids in the accessory tables below, so code that checks
			// id length has to accept both. Nothing here derives an id from its bundle name or a
			// bundle name from its id; the two are paired only by sitting in the same initializer.
			ItemId = "NBRPWXYLUEU9",
			BundleName = "set_catwalk-bundle",
		},
		new AnimationDetails("set")
		{
			ItemId = "OAUWB6WYA82E",
			BundleName = "set_macho-bundle",
		},
		new AnimationDetails("set")
		{
			ItemId = "ZA3MWU74TE7W",
			BundleName = "set_robot-bundle",
		},
		new AnimationDetails("set")
		{
			ItemId = "GGXK7RJZUZ6G",
			BundleName = "set_zombie-bundle",
		},
	};

	/// <summary>
	/// Fifteen back-slot entries for the male list, indices 0 to 14: angel01m, four carnival
	/// entries numbered 01m to 04m, pineapplebagm, and nine vampirem color variants. In every table
	/// here, the string passed to ItemDetails matches the part of BundleName before its first
	/// underscore. A new entry has to keep the two the same, or its slot and its bundle name will
	/// name different slots.
	/// </summary>
	ItemDetails[] m_MaleBackAccessoryConfigs = new ItemDetails[]
	{
		new ItemDetails("back")
		{
			// Accessory ids are 16-character mixed-case strings such as this one. An accessory
			// BundleName holds only the slot prefix and a name, with no "-bundle" ending, unlike
			// the animation sets above. Code that turns bundle names into file names therefore
			// cannot treat both kinds of table the same way.
			ItemId = "dKxD8R2kTUvpwpkX",
			BundleName = "back_angel01m",
		},
		new ItemDetails("back")
		{
			ItemId = "Geb0juETgaNYiR2w",
			BundleName = "back_carnival01m",
		},
		new ItemDetails("back")
		{
			ItemId = "75n6ZOTlRNMyzcjc",
			BundleName = "back_carnival02m",
		},
		new ItemDetails("back")
		{
			ItemId = "JzNt3HF6Trw3BxAc",
			BundleName = "back_carnival03m",
		},
		new ItemDetails("back")
		{
			ItemId = "JyxoJkaD7twKcrQz",
			BundleName = "back_carnival04m",
		},
		new ItemDetails("back")
		{
			ItemId = "XkeT5glDafcH9L5V",
			BundleName = "back_pineapplebagm",
		},
		new ItemDetails("back")
		{
			ItemId = "iE6thWij0Lm8G4YH",
			BundleName = "back_vampirem_black",
		},
		new ItemDetails("back")
		{
			ItemId = "2XqjlJl9jbs67459",
			BundleName = "back_vampirem_blackpurple",
		},
		new ItemDetails("back")
		{
			ItemId = "YndyQxroL6jhXNRh",
			BundleName = "back_vampirem_blackrainbow",
		},
		new ItemDetails("back")
		{
			ItemId = "TcX3uW3VvKwyFOgU",
			BundleName = "back_vampirem_darkbluegreen",
		},
		new ItemDetails("back")
		{
			ItemId = "nBBoLTkP896qn7Iu",
			BundleName = "back_vampirem_darklightgreen",
		},
		new ItemDetails("back")
		{
			ItemId = "6zDXm1GMALfhJAU7",
			BundleName = "back_vampirem_gold",
		},
		new ItemDetails("back")
		{
			ItemId = "3YxfGXiitdSpCYm6",
			BundleName = "back_vampirem_hotlightpink",
		},
		new ItemDetails("back")
		{
			ItemId = "E39QLbkrpPm3nqXb",
			BundleName = "back_vampirem_redyellow",
		},
		new ItemDetails("back")
		{
			ItemId = "K3GBihaNLnzvwUGQ",
			BundleName = "back_vampirem_whiteblue",
		},
	};
	/// <summary>
	/// Four male neck entries, bijouteriediamondnecklace1m to 4m, at indices 0 to 3. This is the
	/// smallest accessory table. An index that is valid for the female neck table, which goes up to
	/// 7, can be out of range here: index 5 exists only in the female table.
	/// </summary>
	ItemDetails[] m_MaleNeckAccessoryConfigs = new ItemDetails[]
	{
		new ItemDetails("neck")
		{
			// Keeps the same slot rule: ItemDetails("neck") pairs with a BundleName that starts
			// with neck_. These four names end in m where the female necklaces 1f to 4f end in f,
			// and those female entries sit at the same indices 0 to 3 in their own table.
			ItemId = "u2sMpqAtmcFfSmI7",
			BundleName = "neck_bijouteriediamondnecklace1m",
		},
		new ItemDetails("neck")
		{
			ItemId = "ISyxdkG9cO1F5Xdn",
			BundleName = "neck_bijouteriediamondnecklace2m",
		},
		new ItemDetails("neck")
		{
			ItemId = "hN6J7C32F5eG3NTz",
			BundleName = "neck_bijouteriediamondnecklace3m",
		},
		new ItemDetails("neck")
		{
			ItemId = "3TEHeE9uwdMV8aHy",
			BundleName = "neck_bijouteriediamondnecklace4m",
		},
	};
	/// <summary>
	/// Nine male headwear entries, indices 0 to 8: four headphonesm variants (plain, black, red,
	/// white) and five kittyheadphonesm colors. The female headwear table also has nine, so any
	/// index from 0 to 8 is in range for both. Position i still names different items in the two
	/// tables: index 0 here is headwear_headphonesm, while female index 0 is
	/// headwear_crownofrosesf.
	/// </summary>
	ItemDetails[] m_MaleHeadwearAccessoryConfigs = new ItemDetails[]
	{
		new ItemDetails("headwear")
		{
			// A BundleName here is the slot prefix plus a name, sometimes followed by an
			// underscore and a variant. Splitting on '_' gives two pieces for headwear_headphonesm
			// and three for headwear_headphonesm_black. Code that expects a fixed number of pieces
			// therefore handles only one of the two forms.
			ItemId = "VBtZ6BesQ1mfYCzB",
			BundleName = "headwear_headphonesm",
		},
		new ItemDetails("headwear")
		{
			ItemId = "wjKj4LVBJoZS8tkZ",
			BundleName = "headwear_headphonesm_black",
		},
		new ItemDetails("headwear")
		{
			ItemId = "g9qGQk2RHo8vZbu4",
			BundleName = "headwear_headphonesm_red",
		},
		new ItemDetails("headwear")
		{
			ItemId = "fUnQaCro3fy72VVL",
			BundleName = "headwear_headphonesm_white",
		},
		new ItemDetails("headwear")
		{
			ItemId = "u1oKeHckCmEB9Dxa",
			BundleName = "headwear_kittyheadphonesm_blue",
		},
		new ItemDetails("headwear")
		{
			ItemId = "DTC15kfHbiftQPGL",
			BundleName = "headwear_kittyheadphonesm_green",
		},
		new ItemDetails("headwear")
		{
			ItemId = "m0zfhQXPYcMciEtD",
			BundleName = "headwear_kittyheadphonesm_pink",
		},
		new ItemDetails("headwear")
		{
			ItemId = "ZKtetKwDpbVSMfOZ",
			BundleName = "headwear_kittyheadphonesm_red",
		},
		new ItemDetails("headwear")
		{
			ItemId = "V0Dt9m5y2iu8NkhO",
			BundleName = "headwear_kittyheadphonesm_yellow",
		},
	};

	/// <summary>
	/// Twenty-four female back entries, indices 0 to 23. There are eight angel entries (angel01f
	/// with its glitter4 and gold variants, then angel02f to 06f), seven carnival entries 01f to
	/// 07f, and nine vampiref variants. This is the largest accessory table. The entries from
	/// carnival01f on are indented further, but the indentation has no effect: they are ordinary
	/// elements of this same array initializer.
	/// </summary>
	ItemDetails[] m_FemaleBackAccessoryConfigs = new ItemDetails[]
	{
		new ItemDetails("back")
		{
			// Here a variant suffix can follow the base name, as in back_angel01f_glitter4 and
			// back_angel01f_gold. As a result, the base back_angel01f begins three bundle names,
			// each with its own ItemId, and matching on the base name alone cannot single out one
			// entry.
			ItemId = "uu94NCU5u39e2tmz",
			BundleName = "back_angel01f",
		},
		new ItemDetails("back")
		{
			ItemId = "8aUY0HaLX941yrOt",
			BundleName = "back_angel01f_glitter4",
		},
		new ItemDetails("back")
		{
			ItemId = "XOYC2E28JwXA5d38",
			BundleName = "back_angel01f_gold",
		},
		new ItemDetails("back")
		{
			ItemId = "ribjV25yx1U1RHEt",
			BundleName = "back_angel02f",
		},
		new ItemDetails("back")
		{
			ItemId = "KJ22GV5W5QnE1Kjj",
			BundleName = "back_angel03f",
		},
		new ItemDetails("back")
		{
			ItemId = "LkuWMTy2zxg7zdDW",
			BundleName = "back_angel04f",
		},
		new ItemDetails("back")
		{
			ItemId = "tKV2FUiJS9caFdjx",
			BundleName = "back_angel05f",
		},
		new ItemDetails("back")
		{
			ItemId = "UEIkYMPtAf0CLA94",
			BundleName = "back_angel06f",
		},

			new ItemDetails("back")
			{
				ItemId = "xj2GEBar4nF6Mxa7",
				BundleName = "back_carnival01f",
			},
			new ItemDetails("back")
			{
				ItemId = "HndT8QsZmlsIvPT0",
				BundleName = "back_carnival02f",
			},
			new ItemDetails("back")
			{
				ItemId = "Zv621MbPUBomRB8a",
				BundleName = "back_carnival03f",
			},
			new ItemDetails("back")
			{
				ItemId = "AtXxMlcdBcbT8nQm",
				BundleName = "back_carnival04f",
			},
			new ItemDetails("back")
			{
				ItemId = "QINyzXv1QpYtppRX",
				BundleName = "back_carnival05f",
			},
			new ItemDetails("back")
			{
				ItemId = "U8rWxuWxCBJkkiNy",
				BundleName = "back_carnival06f",
			},
			new ItemDetails("back")
			{
				ItemId = "3Oha9P6AHLQ53UPf",
				BundleName = "back_carnival07f",
			},
			new ItemDetails("back")
			{
				ItemId = "e3GksJ0DvDdRWxee",
				BundleName = "back_vampiref_black",
			},
			new ItemDetails("back")
			{
				ItemId = "wuy8eLTiv2aYdQHO",
				BundleName = "back_vampiref_blackpurple",
			},
			new ItemDetails("back")
			{
				ItemId = "Gd888hF177rc2CZb",
				BundleName = "back_vampiref_blackrainbow",
			},
			new ItemDetails("back")
			{
				ItemId = "BgkMDqkiJxPS4EuP",
				BundleName = "back_vampiref_darkbluegreen",
			},
			new ItemDetails("back")
			{
				ItemId = "fAbBnJZGCDxKlzoZ",
				BundleName = "back_vampiref_darklightgreen",
			},
			new ItemDetails("back")
			{
				ItemId = "EykaCiJBlHbtLtX8",
				BundleName = "back_vampiref_gold",
			},
			new ItemDetails("back")
			{
				ItemId = "H1z2JyuLnHediiO3",
				BundleName = "back_vampiref_hotlightpink",
			},
			new ItemDetails("back")
			{
				ItemId = "wKdXkGcMCMcp3MEq",
				BundleName = "back_vampiref_redyellow",
			},
			new ItemDetails("back")
			{
				ItemId = "C34rLovIABZ6RoIZ",
				BundleName = "back_vampiref_whiteblue",
			},
	};
	/// <summary>
	/// Eight female neck entries, indices 0 to 7: bijouteriediamondnecklace1f to 6f, then dshapef
	/// and pinkknotf. Only the first four necklaces have male counterparts. Necklaces 5f and 6f and
	/// the last two names exist in this table only, so a lookup by position into the male table
	/// fails from index 4 on.
	/// </summary>
	ItemDetails[] m_FemaleNeckAccessoryConfigs = new ItemDetails[]
	{
		new ItemDetails("neck")
		{
			// Neck ids follow the same 16-character form as the other accessory tables. In every
			// entry the constructor argument "neck" matches the neck_ prefix of BundleName, just
			// as it does in the male neck table.
			ItemId = "NcXZbTOUqEl18oiS",
			BundleName = "neck_bijouteriediamondnecklace1f",
		},
		new ItemDetails("neck")
		{
			ItemId = "l5VUSijmeA92owGW",
			BundleName = "neck_bijouteriediamondnecklace2f",
		},
		new ItemDetails("neck")
		{
			ItemId = "uZhIJyzOls5Ukxdu",
			BundleName = "neck_bijouteriediamondnecklace3f",
		},
		new ItemDetails("neck")
		{
			ItemId = "kODMX0Pkzk3z0TJV",
			BundleName = "neck_bijouteriediamondnecklace4f",
		},
		new ItemDetails("neck")
		{
			ItemId = "NEDJl6fVfs0s5Dou",
			BundleName = "neck_bijouteriediamondnecklace5f",
		},
		new ItemDetails("neck")
		{
			ItemId = "xxPTR8EAZgkkyROd",
			BundleName = "neck_bijouteriediamondnecklace6f",
		},
		new ItemDetails("neck")
		{
			ItemId = "ZsQxI2RFdf90tRyz",
			BundleName = "neck_dshapef",
		},
		new ItemDetails("neck")
		{
			ItemId = "0Kqb1FF6xuD1VrGv",
			BundleName = "neck_pinkknotf",
		},
	};

	/// <summary>
	/// Nine female headwear entries, indices 0 to 8: crownofrosesf, headphonesf, five
	/// kittyheadphonesf colors, patternearsf and spikedbandf. Only the two headphone groups have
	/// male counterparts. The crown, pattern ears and spiked band exist in this table alone.
	/// </summary>
	ItemDetails[] m_FemaleHeadwearAccessoryConfigs = new ItemDetails[]
	{
		new ItemDetails("headwear")
		{
			// Unlike the male headwear table, this table has a single headphonesf entry with no
			// color variants. The male table has four headphone bundles against one here, so the
			// two tables line up only for the five kitty colors, and even those sit at different
			// indices.
			ItemId = "6MazpEUVjRxjTpnM",
			BundleName = "headwear_crownofrosesf",
		},
		new ItemDetails("headwear")
		{
			ItemId = "KjyQsgGoplNqDvP6",
			BundleName = "headwear_headphonesf",
		},
		new ItemDetails("headwear")
		{
			ItemId = "zmMbvNIFCw0SOugM",
			BundleName = "headwear_kittyheadphonesf_blue",
		},
		new ItemDetails("headwear")
		{
			ItemId = "4e9x9BX96pk6F435",
			BundleName = "headwear_kittyheadphonesf_green",
		},
		new ItemDetails("headwear")
		{
			ItemId = "vCbKyV2S36ISZBjn",
			BundleName = "headwear_kittyheadphonesf_pink",
		},
		new ItemDetails("headwear")
		{
			ItemId = "K8vljhYGK1xTvyHX",
			BundleName = "headwear_kittyheadphonesf_red",
		},
		new ItemDetails("headwear")
		{
			ItemId = "mTq3gKqMca3iDvkS",
			BundleName = "headwear_kittyheadphonesf_yellow",
		},
		new ItemDetails("headwear")
		{
			ItemId = "QlHED5JIfBZZsK4k",
			BundleName = "headwear_patternearsf",
		},
		new ItemDetails("headwear")
		{
			ItemId = "kgM7K6RYiDgkvvFd",
			BundleName = "headwear_spikedbandf",
		},
	};
	
	/// <summary>
	/// Twelve bare item ids with no slot or bundle name attached. readonly fixes only the field's
	/// reference: the list itself still accepts Add, Remove and Clear, and any such change lasts
	/// for the life of this component. The ids come in both 12- and 16-character forms, for example
	/// qEmZsGUIbroM and OrxVPH2vMfV56CVf.
	/// </summary>
	readonly List<string> SingleItems = new List<string>()
	{
		"qEmZsGUIbroM", "OrxVPH2vMfV56CVf", "rb8gAhjkDuZ8", "7igMaLyUQhGL", "0ajgG2nZPpOVWKqN", "MeuGkMlj8pj0FWTj", "Tsp0xgVtEKB8", "T2d4jVhtAL5PKbHk", 
		"VC1xC8TcnbKSvSkx", "y1kPXz554JRb", "I9ZMAHJZHQ9J", "xmrc00EKMEKRSJbO"
	};
	/// <summary>
	/// Forty-five item ids, with the same readonly caveat as SingleItems. They are 16 or 12
	/// characters long. Among the 12-character ones, some use only digits and lowercase a to f,
	/// like a01115036dd2, while others mix cases, like W7qHe8FQEVAM, so validating them against one
	/// pattern rejects part of the list. Two entries, NcXZbTOUqEl18oiS and NEDJl6fVfs0s5Dou, are
	/// the ItemIds of female neck entries 0 and 4, so those items can be reached both here and
	/// through that table.
	/// </summary>
	readonly List<string> SpecificItems = new List<string>()
	{
		"H5C2OQLJ5BJ96SEX", "T4PEYAHN5VI7KZ5N", "5LTVUDPANVUMSXDO", "kLlG4VVRMkWO8kv8", "04SWLD69MAP0GAP3", "WTDAU7SPI8VMCXLF", "iwaNVJee5D69ZaDl", "j32NMXnapfzNyecp", 
		"a01115036dd2", "YQ57kuStz2QQcWjh", "5c73fc4fb434", "gjKtPG53TRIL1rbA", "7d01c78a4d99", "f3919411d8ce", "ersueE2sP8gl2hIH", "UwYv23beZlx6anGQ", 
		"41a781f7bc71", "727934f641f0", "WVIzsA1SDqQgXUGJ", "oVTxebykUQhF2DK1", "ZBYmnJ7Z1C7m4Ntv", "3ba8fcaa4751", "jXVvDa9V6jVAl89B", "8e6d6f951b43", 
		"287da447ca19", "7020ca0ae1c9", "owjc5t6Cb4sd90GP", "LAZOrsHmssybdOZO", "3RR97U2L8K9ANEVA", "KEIJZ6S3N4SLVALV", "LvxSCmhpotdpQ5B2", "Vg8VXtJWsmUgGTJB", 
		"H56RboWQTQ6megiz", "AQDP0C2D2B0VOC86", "a473520ff6c4", "3c750a6b0135", "BKbNa6WQCQeGeRKA", "NcXZbTOUqEl18oiS", "NEDJl6fVfs0s5Dou", "6n7tdFRJLzfCQRAo",
		"vLlOoqtGQhlobmCZ", "1FagDOLSDFFohvWu", "RSGECFNVXL1B", "W7qHe8FQEVAM", "UctzEcqMst2FUIL3"
	};

	/// <summary>
	/// Starts empty and is created along with the component, so code that adds to it needs no null
	/// check. The field is not readonly and can be replaced. Every Future&lt;Download&gt; held here
	/// stays reachable, and so out of the garbage collector's reach, until it is removed or the
	/// list is cleared or replaced.
	/// </summary>
	List<Future<Download>> m_futureList = new List<Future<Download>>();
	
	
	/// <summary>
	/// Each string is a relative path followed by ": " and a suffix such as 0:00.918. The suffix
	/// itself contains a colon, so splitting on ':' gives three pieces. Splitting once at the first
	/// ": " separates path from suffix, because no path here contains a colon. The digits after the
	/// dot run two or three long, so comparing suffixes as text misorders them: "0:00.60" sorts
	/// after "0:00.485". One config text path appears twice, with suffixes 0:00.60 and 0:00.61, so
	/// Dictionary.Add keyed on the path throws. One path keeps %20 percent-encoding for a space.
	/// </summary>
	string[] data = new string[] {
"Avakin2017_1/PC/Data/Areas/Apartment/A_ArtGallery/a_artgallery_daytime.rendersettings: 0:00.918", "content/localisation/pc/hub/Localisation39/HubUSEnglish.odb: 0:00.918", "content/asset_db/Database470/LifeUSEnglish.db2: 0:00.902", "content/assets/avakin/who/thewho.who: 0:00.902", "Avakin2017_1/PC/Data/Areas/Apartment/shaderbundle.assetbundle: 0:00.902", "content/config/AvakinOutfit_Configv2.txt: 0:00.60", "content/localisation/pc/life/Localisation56/LifeUSEnglish.odb: 0:00.54", "content/assets/avakin/animation/set_life-bundle: 0:00.105", "content/asset_db/DatabaseTypes11/DatabaseTypes.dbt: 0:00.91", "content/config/Commands/commands_4.json: 0:00.95", "content/config/AvakinOutfit_Configv2.txt: 0:00.61", "content/config/AgeVerify_config.json: 0:00.61", "content/config/image_effects.json: 0:00.61", "content/challenges/Challenge1/AvakinLifeUSEnglish.challenge: 0:00.29", "content/challenges/Challenge1/GlobalUSEnglish.challenge: 0:00.68", "content/assets/avakin/female01/ears/ears_001_basic.female01: 0:00.73", "content/assets/avakin/female01/characterbase.female01: 0:00.91", "content/assets/avakin/female01/eyes/eyes_001.female01: 0:00.91", "content/assets/avakin/female01/eyebrows/eyebrows_014.female01: 0:00.109", "content/assets/avakin/female01/glasses/glasses_foalgeekchicfemale.female01: 0:00.94", "content/assets/avakin/female01/hair/hair_frontrowvelvethair1_black.female01: 0:00.76", "content/assets/avakin/female01/hands/hands_skin.female01: 0:00.76", "content/assets/avakin/female01/head/head_001_oval.female01: 0:00.79", "content/config/EarnCoins_configv2.json: 0:00.68", "content/assets/avakin/female01/legs/legs_starteroutfitshorts4f.female01: 0:00.63", "content/assets/avakin/female01/mouths/mouths_008.female01: 0:00.66", "content/assets/avakin/female01/underwear/underwear_secretsbandagelingerieset2f_d.female01: 0:00.69", "content/assets/avakin/female01/torso/torso_skin.female01: 0:00.92", "Avakin2017_1/PC/Data/Areas/Apartment/DressingRoom/dressingroom.assetbundle: 0:00.114", "Avakin2017_1/PC/Data/Areas/Apartment/DressingRoom/dressingroom.rendersettings: 0:00.68", "content/popups/fullbg_01_general.webp: 0:00.68", "Avakin2017_1/PC/Data/Areas/Apartment/DressingRoom/dressingroom_daytimehi.rendersettings: 0:00.485", "Avakin2017_1/PC/Data/Petkin/kitty_d.pkn: 0:00.71", "content/thumbnails/Areas/Apartment/A_BelAirApartment/apartment_a_belairapartment_128.webp: 0:00.50", "content/thumbnails/Areas/Apartment/A_TropicalIslandApartment_Night/apartment_a_tropicalislandapartment_night_128.webp: 0:00.50", "content/thumbnails/Areas/Apartment/A_BalconyApartment_2_Night/apartment_a_balconyapartment_2_night_128.webp: 0:00.50", "content/thumbnails/Areas/Apartment/NewYorkPenthouse/apartment_newyorkpenthouse_128.webp: 0:00.50", "content/thumbnails/Areas/Apartment/NewYorkApartment/apartment_newyorkapartment_128.webp: 0:00.71", "content/thumbnails/Areas/Apartment/A_PhinisiYacht/apartment_a_phinisiyacht_128.webp: 0:00.71", "content/store_images/Apartment_Store_Screenshots/Apartment_Store_Screenshots_WebP/Private%20Apartments/A_BelAirApartment/BelAir_Apartment_1024x512_No_Icon_2.webp: 0:00.160", "Avakin2017_1/PC/Data/Areas/Apartment/A_BelAirApartment/a_belairapartment.assetbundle: 0:00.179", "Avakin2017_1/PC/Data/Areas/Apartment/A_BelAirApartment/a_belairapartment.rendersettings: 0:00.134", "Avakin2017_1/PC/Data/Areas/Apartment/A_BelAirApartment/a_belairapartment_daytimehi.rendersettings: 0:00.483", "content/thumbnails/Avakin/female01/female01_torso_delirioussquidthecurseoffashiontop1f_128.webp: 0:00.19", "content/thumbnails/Avakin/female01/female01_torso_delirioussquidthecurseoffashiontop3f_128.webp: 0:00.30", "content/thumbnails/Avakin/female01/female01_torso_delirioussquidthecurseoffashiontop2f_128.webp: 0:00.63", "content/thumbnails/Avakin/female01/female01_torso_dropsciencestreetdancetop2f_128.webp: 0:00.70", "content/thumbnails/Avakin/female01/female01_torso_dropsciencestreetdancetop3f_128.webp: 0:00.58", "content/assets/avakin/female01/ears/ears_003_slim.female01: 0:00.50", "content/assets/avakin/female01/eyes/eyes_002.female01: 0:00.91", "content/assets/avakin/female01/eyebrows/eyebrows_002.female01: 0:00.146", "content/assets/avakin/female01/feet/feet_pinkshoes_tint.female01: 0:00.144", "content/assets/avakin/female01/glasses/glasses_3jerseyshore_whitegold.female01: 0:00.95", "content/assets/avakin/female01/hair/hair_starteroutfithair3f.female01: 0:00.239", "content/assets/avakin/female01/head/head_002_heart.female01: 0:00.184", "content/assets/avakin/female01/legs/legs_skinnyjeans_whitetint.female01: 0:00.361", "content/assets/avakin/female01/mouths/mouths_004.female01: 0:00.106", "content/assets/avakin/female01/underwear/underwear_basic_black_d.female01: 0:00.99", "content/assets/avakin/female01/torso/torso_starteroutfitjacket5f.female01: 0:00.141", "content/assets/avakin/female01/makeup/makeup_lots.female01: 0:00.100", "content/assets/avakin/female01/ears/ears_004_round.female01: 0:00.100", "content/assets/avakin/female01/eyebrows/eyebrows_005.female01: 0:00.146", "content/assets/avakin/female01/eyes/eyes_003.female01: 0:00.145", "content/assets/avakin/female01/hair/hair_starteroutfithair5f.female01: 0:00.145", "content/assets/avakin/female01/hands/hands_phonecasef_valentines18.female01: 0:00.126", "content/assets/avakin/female01/head/head_006_triangle.female01: 0:00.160", "content/assets/avakin/female01/legs/legs_starteroutfitlegs5f.female01: 0:00.159", "content/assets/avakin/female01/mouths/mouths_003.female01: 0:00.159", "content/assets/avakin/female01/socks/socks_tights_black.female01: 0:00.127", "content/assets/avakin/female01/makeup/makeup_egyptian.female01: 0:00.113", "content/assets/avakin/female01/torso/torso_valentines18wingsf.female01: 0:00.208", "content/popups/Live/2018/Feb/IKON_Manhattan_Amour_1024x512_No_Icon.webp: 0:00.149", "content/assets/avakin/female01/mouths/mouths_033.female01: 0:00.155", "content/assets/avakin/female01/eyebrows/eyebrows_001.female01: 0:00.125", "content/assets/avakin/female01/eyes/eyes_023.female01: 0:00.342", "content/assets/avakin/female01/hair/hair_foalintothebluehair1.female01: 0:00.424", "content/assets/avakin/female01/feet/feet_starteroutfittrainers5f.female01: 0:00.266", "content/assets/avakin/female01/hands/hands_instagramjessicabag1f.female01: 0:00.266", "content/assets/avakin/female01/torso/torso_starteroutfittop4f.female01: 0:00.197", "content/assets/avakin/female01/underwear/underwear_ikon.female01: 0:00.232", "content/thumbnails/furniture/Petkins/petkins_canine_b_128.webp: 0:00.119", "content/thumbnails/furniture/Petkins/petkins_canine_e_128.webp: 0:00.119", "content/thumbnails/furniture/Petkins/petkins_canine_a_128.webp: 0:00.80", "content/thumbnails/furniture/Petkins/petkins_canine_c_128.webp: 0:00.79", "content/thumbnails/furniture/Petkins/petkins_chihuahua_a_128.webp: 0:00.116", "content/thumbnails/furniture/Petkins/petkins_chihuahua_b_128.webp: 0:00.115", "content/thumbnails/furniture/Petkins/petkins_chihuahua_c_128.webp: 0:00.114", "content/thumbnails/furniture/Petkins/petkins_frenchbulldog_a_128.webp: 0:00.113", "content/thumbnails/furniture/Petkins/petkins_frenchbulldog_d_128.webp: 0:00.116", "content/thumbnails/furniture/Petkins/petkins_frenchbulldog_b_128.webp: 0:00.106", "content/thumbnails/furniture/Petkins/petkins_frenchbulldog_e_128.webp: 0:00.105", "content/thumbnails/furniture/Petkins/petkins_great_dane_a_128.webp: 0:00.105", "content/thumbnails/furniture/Petkins/petkins_great_dane_b_128.webp: 0:00.120", "content/thumbnails/furniture/Petkins/petkins_great_dane_c_128.webp: 0:00.159", "content/thumbnails/furniture/Petkins/petkins_pomeranian_b_128.webp: 0:00.159", "content/thumbnails/furniture/Petkins/petkins_poodle_a_128.webp: 0:00.157", "content/thumbnails/furniture/Petkins/petkins_pug_a_128.webp: 0:00.81", "content/thumbnails/furniture/Petkins/petkins_pug_b_128.webp: 0:00.159", "content/thumbnails/furniture/Petkins/petkins_pug_pumpkin_128.webp: 0:00.159", "content/thumbnails/furniture/Petkins/petkins_sausagepuppy_brwn_128.webp: 0:00.157", "content/thumbnails/furniture/Petkins/petkins_setter_a_128.webp: 0:00.80", "content/thumbnails/furniture/Petkins/petkins_shihtzu_a_128.webp: 0:00.80", "content/thumbnails/furniture/Petkins/petkins_skateboardpug_a_128.webp: 0:00.79", "content/thumbnails/furniture/Petkins/petkins_artic_fox_a_128.webp: 0:00.78", "content/thumbnails/furniture/Petkins/petkins_baby_unicorn_a_128.webp: 0:00.118", "content/thumbnails/furniture/Petkins/petkins_babycamel_c_128.webp: 0:00.89", "content/thumbnails/furniture/Petkins/petkins_baby_unicorn_b_128.webp: 0:00.114", "content/thumbnails/furniture/Petkins/petkins_babycamel_a_128.webp: 0:00.112", "content/thumbnails/furniture/Petkins/petkins_babyelephant_a_128.webp: 0:00.112", "content/thumbnails/furniture/Petkins/petkins_babypenguin_a_128.webp: 0:00.154", "content/thumbnails/furniture/Petkins/petkins_bengal_128.webp: 0:00.123", "content/thumbnails/furniture/Petkins/petkins_brachiosaurus_a_128.webp: 0:00.122", "content/thumbnails/furniture/Petkins/petkins_bunny_a_128.webp: 0:00.121", "content/thumbnails/furniture/Petkins/petkins_bunny_b_128.webp: 0:00.85", "content/thumbnails/furniture/Petkins/petkins_bunny_c_128.webp: 0:00.121", "content/thumbnails/Brands/petkin_128.webp: 0:00.116", "Avakin2017_1/Android/Data/Petkin/artic_fox_a.pkn: 0:00.476", "content/assets/avakin/female01/feet/feet_starteroutfitshoes2f.female01: 0:00.98", "content/assets/avakin/female01/mouths/mouths_006.female01: 0:00.97", "content/assets/avakin/female01/hair/hair_foalouterwearhair3f.female01: 0:00.118", "content/assets/avakin/female01/eyebrows/eyebrows_003.female01: 0:00.184v", "content/assets/avakin/female01/hands/hands_dsquidbag_yellow.female01: 0:00.186", "content/assets/avakin/female01/makeup/makeup_flawless01.female01: 0:00.161", "content/assets/avakin/female01/torso/torso_cloudnineberryblushdress3f.female01: 0:00.287"
};
}
