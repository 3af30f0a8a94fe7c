/*
 * Loads CSV text assets from the Csv/ folder of the asset bundles and turns their rows into
 * objects. CreateParser builds a parser and consumes two leading rows before returning it.
 * ParseCsvData runs a row function over every remaining row. CardIdTable uses CreateParser
 * directly and reads the rows itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    public static class CsvUtil
    {
        private const string CsvRoot = "Csv/";
        private const string CsvExtensions = ".csv";

        public delegate T ParseCsvRow<T>( CsvRow row );

        /// <summary>
        /// Any exception while reading stops parsing and is rethrown to the caller, so a bad row
        /// never yields a silently truncated table.
        /// </summary>
        public static T[] ParseCsvData<T>( string fileName, ParseCsvRow<T> parseRowFunc )
        {
            CsvParser parser = CreateParser( fileName );

            List<T> products = new List<T>();
            try
            {
                while ( parser.HasNextRow() ) 
                {
                    CsvRow csvRow = parser.NextRow();
                    T desireData  = parseRowFunc( csvRow );
                    products.Add( desireData );
                }
            }
            catch (Exception)
            {
                Debug.LogError( "Failed to parse csv row in : " + fileName );
                // The bare throw keeps the original exception and its stack trace after the file
                // name is logged.
                throw;
            }
            return products.ToArray();
        }

        public static CsvParser CreateParser( string fileName )
        {
            string filePath = CsvRoot + fileName;

            TextAsset textAsset = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<TextAsset>( filePath, false, CsvExtensions );
            if ( textAsset == null )
            {
                // A missing asset throws at once, which fails the static initializer of whichever
                // table asked for it.
                throw new ArgumentNullException("Cannot find a csvFile : " + filePath);
            }

            CsvParser retVal = new CsvParser( textAsset );

            // Two leading rows are discarded, so every table's data starts on the third row.
            retVal.NextRow();
            retVal.NextRow();

            return retVal;
        }
    }
}
