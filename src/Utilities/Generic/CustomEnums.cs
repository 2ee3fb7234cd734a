/*
 * Loads game data from JSON files into static tables: products keyed by productType and a list of
 * franchise type names. Every *.json file in a folder is read as a wrapper array. A file that
 * fails with ArgumentException is logged and reported in a dialog, and loading continues with the
 * next file; any other exception stops the loop and propagates. The first entry for a key wins,
 * and null entries are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = System.Object;

public class CustomEnums {

    private static Dictionary<string, Product> products = new Dictionary<string, Product>();
    private static List<string> franchiseTypes = new List<string>();

    public static void LoadProducts(string productsFolder) {

        string[] productFilePaths = System.IO.Directory.GetFiles(productsFolder, "*.json");

        for (int i = 0; i < productFilePaths.Length; i++) {
            string filePath = productFilePaths[i].Replace(@"\", "/"); // Account for Windows file paths

            try {

                Wrapper<Product> productWrapper = Wrapper<Product>.CreateFromJSON(Utils.ReadFileToJson(filePath));

                AddProductRange(productWrapper.array);

            } catch (ArgumentException e) {
                Debug.LogError("Could not load a product from file. JSON not vaild!");
                Debug.LogException(e);
                DialogPanel.Instance.ShowMessagePanel("An error occurred while reading game data. JSON not valid. See console for more details.");
            }
        }
    }

    private static void AddProductRange(Product[] array) {
        for (int i = 0; i < array.Length; i++) {

            if (array[i] == null) continue;
            
            // A later product with an already loaded productType is ignored, so load order decides
            // which definition is kept.
            if (!products.ContainsKey(array[i].productType)) {
                products.Add(array[i].productType, array[i]);
            }
        }
    }

    /// <summary>
    /// TryGetValue leaves product null when the type is unknown, so callers get null rather than an
    /// exception.
    /// </summary>
    public static Product Product(string productType) {
        Product product;
        products.TryGetValue(productType, out product);
        return product;
    }


    public static void LoadFranchiseTypes(string franchiseTypesFolder) {

        string[] franchiseTypesFilePath = System.IO.Directory.GetFiles(franchiseTypesFolder, "*.json");

        for (int i = 0; i < franchiseTypesFilePath.Length; i++) {
            string filePath = franchiseTypesFilePath[i].Replace(@"\", "/"); // Account for Windows file paths

            try {

                Wrapper<String> franchiseTypeWrapper = Wrapper<String>.CreateFromJSON(Utils.ReadFileToJson(filePath));

                AddStringRange(franchiseTypes, franchiseTypeWrapper.array);

            } catch (ArgumentException e) {
                Debug.LogError("Could not load a correct franchise type. JSON not vaild!");
                Debug.LogException(e);
                DialogPanel.Instance.ShowMessagePanel("An error occurred while reading game data. JSON not valid. See console for more details.");
            }
        }
    }

    /// <summary>
    /// Matches case-insensitively but returns the stored spelling; if "Coffee" was loaded, "coffee"
    /// returns "Coffee". An unknown name returns an empty string.
    /// </summary>
    public static string FranchiseType(string franchiseType) {

        for (int i = 0; i < franchiseTypes.Count; i++) {
            if (franchiseType.ToLower().Equals(franchiseTypes[i].ToLower())) {
                return franchiseTypes[i];
            }
        }

        return string.Empty;
    }

    private static void AddStringRange(List<String> listToAdd, String[] array) {
        for (int i = 0; i < array.Length; i++) {

            if (array[i] == null) continue;

            // Contains is case-sensitive, so "Coffee" and "coffee" are both stored, and
            // FranchiseType returns whichever was loaded first.
            if (!listToAdd.Contains(array[i])) {
                listToAdd.Add(array[i]);
            }
        }
    }

}
