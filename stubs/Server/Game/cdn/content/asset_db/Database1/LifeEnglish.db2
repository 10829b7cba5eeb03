{
  "Types": [ "Avakin", "Areas", "Virtual", "Furniture" ],
  "Categories": [ "female", "male", "apartment", "badge", "background", "petkins", "animation", "walls", "floors", "wallhanging" ],
  "Subcategories": [ "torso", "legs", "dress", "skin", "pose", "dance", "set", "interaction", "interpose", "tattoos" ],
  "Tags": [ "female", "male", "SHOPSUBTYPE_casual", "SHOPSUBTYPE_formal", "BRANDS_front_row" ],
  "BundlePaths": [ "assets/avakin/female01/", "Areas/Apartment/" ],
  "BundleExtensions": [ ".female01", ".assetbundle" ],
  "Brands": [
    { "ID": "brand_front_row", "Name": "Front Row", "Tag": "BRANDS_front_row" }
  ],
  "SkinColourSettings": { "DefaultColor": -1077952513, "Colours": [ -1077952513, -1483300353, 1933730559 ] },
  "Hierarchy": [],
  "Items": [
    { "ID": "top_basic_01", "Name": "Basic top", "CostType": "COINS", "Cost": 100, "Type": 0, "Category": 0, "Subcategory": 0, "Tags": [ 0, 2 ], "BundleName": "torso_basic_01", "FileVersion": 1, "HasThumbnail": true },
    { "ID": "trousers_basic_01", "Name": "Basic trousers", "CostType": "COINS", "Cost": 150, "Type": 0, "Category": 0, "Subcategory": 1, "Tags": [ 0, 2 ], "BundleName": "legs_basic_01", "FileVersion": 1, "HasThumbnail": true },
    { "ID": "dress_gala_01", "Name": "Gala dress", "BrandID": "brand_front_row", "CostType": "GEMS", "Cost": 25, "Type": 0, "Category": 0, "Subcategory": 2, "Tags": [ 0, 3, 4 ], "BundleName": "dress_gala_01", "FileVersion": 1, "HasThumbnail": true },
    { "ID": "apartment_loft_01", "Name": "Loft", "CostType": "COINS", "Cost": 3000, "Type": 1, "Category": 2, "BundleName": "a_loft", "BundlePath": 1, "BundleExtension": 1, "FileVersion": 1, "HasThumbnail": true }
  ]
}
