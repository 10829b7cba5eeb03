{
  "Types": [ "Avakin", "Areas", "Virtual", "Furniture" ],
  "Categories": [ "female01", "male01", "apartment", "badge", "background", "petkins", "animation", "walls", "floors", "wallhanging" ],
  "Subcategories": [ "torso", "legs", "dress", "skin", "pose", "dance", "set", "interaction", "interpose", "tattoos", "head", "ears", "eyes", "eyebrows", "mouths", "hands", "underwear" ],
  "Tags": [ "female", "male", "SHOPSUBTYPE_casual", "SHOPSUBTYPE_formal", "BRANDS_front_row" ],
  "BundlePaths": [ "assets/avakin/female01/", "Areas/Apartment/" ],
  "BundleExtensions": [ ".female01", ".assetbundle" ],
  "Brands": [
    { "ID": "brand_front_row", "Name": "Front Row", "Tag": "BRANDS_front_row" }
  ],
  "SkinColourSettings": { "DefaultColor": -1077952513, "Colours": [ -1077952513, -1483300353, 1933730559 ] },
  "Hierarchy": [ { "Categories": [ { "Id": "TypeAvakin", "Key": "Avakin", "Type": 0, "Keys": [ "AvakinTop", "AvakinBottoms", "AvakinOutfit", "AvakinSkin", "AvakinEyes", "AvakinHands" ] }, { "Id": "AvakinTop", "Key": "torso", "Type": 5 }, { "Id": "AvakinBottoms", "Key": "legs", "Type": 5 }, { "Id": "AvakinOutfit", "Key": "outfit", "Type": 5 }, { "Id": "AvakinSkin", "Key": "skin", "Type": 5 }, { "Id": "AvakinEyes", "Key": "eyes", "Type": 5 }, { "Id": "AvakinHands", "Key": "hands", "Type": 5 } ] } ],
  "Items": [
    { "ID": "top_basic_01", "Name": "Haut basique", "CostType": "COINS", "Cost": 100, "Type": 0, "Category": 0, "Subcategory": 0, "Tags": [ 0, 2 ], "BundleName": "torso_basic_01", "FileVersion": 1, "HasThumbnail": true },
    { "ID": "trousers_basic_01", "Name": "Pantalon basique", "CostType": "COINS", "Cost": 150, "Type": 0, "Category": 0, "Subcategory": 1, "Tags": [ 0, 2 ], "BundleName": "legs_basic_01", "FileVersion": 1, "HasThumbnail": true },
    { "ID": "dress_gala_01", "Name": "Robe de gala", "BrandID": "brand_front_row", "CostType": "GEMS", "Cost": 25, "Type": 0, "Category": 0, "Subcategory": 2, "Tags": [ 0, 3, 4 ], "BundleName": "dress_gala_01", "FileVersion": 1, "HasThumbnail": true },
    { "ID": "apartment_loft_01", "Name": "Loft", "CostType": "COINS", "Cost": 3000, "Type": 1, "Category": 2, "BundleName": "a_loft", "BundlePath": 1, "BundleExtension": 1, "FileVersion": 1, "HasThumbnail": true },
    { "ID": "skin_basiccolourset_female", "Type": 0, "Category": 0, "Subcategory": 3, "Tags": [ 0 ], "BundleName": "skin_basiccolourset_female" },
    { "ID": "head_001_oval", "Type": 0, "Category": 0, "Subcategory": 10, "Tags": [ 0 ], "BundleName": "head_001_oval" },
    { "ID": "ears_001_basic", "Type": 0, "Category": 0, "Subcategory": 11, "Tags": [ 0, 1 ], "BundleName": "ears_001_basic" },
    { "ID": "eyes_003", "Type": 0, "Category": 0, "Subcategory": 12, "Tags": [ 0 ], "BundleName": "eyes_003" },
    { "ID": "eyebrows_002", "Type": 0, "Category": 0, "Subcategory": 13, "Tags": [ 0 ], "BundleName": "eyebrows_002" },
    { "ID": "mouths_004", "Type": 0, "Category": 0, "Subcategory": 14, "Tags": [ 0 ], "BundleName": "mouths_004" },
    { "ID": "hands_skin", "Type": 0, "Category": 0, "Subcategory": 15, "Tags": [ 0, 1 ], "BundleName": "hands_skin" },
    { "ID": "underwear_basic_tint", "Type": 0, "Category": 0, "Subcategory": 16, "Tags": [ 0 ], "BundleName": "underwear_basic_tint" },
    { "ID": "head_101_oval", "Type": 0, "Category": 1, "Subcategory": 10, "Tags": [ 1 ], "BundleName": "head_101_oval" },
    { "ID": "eyes_108", "Type": 0, "Category": 1, "Subcategory": 12, "Tags": [ 1 ], "BundleName": "eyes_108" },
    { "ID": "eyebrows_108", "Type": 0, "Category": 1, "Subcategory": 13, "Tags": [ 1 ], "BundleName": "eyebrows_108" },
    { "ID": "mouths_108", "Type": 0, "Category": 1, "Subcategory": 14, "Tags": [ 1 ], "BundleName": "mouths_108" },
    { "ID": "underwear_boxers_tint", "Type": 0, "Category": 1, "Subcategory": 16, "Tags": [ 1 ], "BundleName": "underwear_boxers_tint" }
  ]
}
