/*
 * Reads delimited text into a jagged string array, one row per line, and logs such a grid for
 * inspection. SplitCsvGrid splits on a single delimiter character and does no quote handling, so
 * rows can differ in length. DebugOutputGrid marks each cell's end with '|' and each row's end
 * with a newline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class CSVReader
{
    /// <summary>
    /// For debugging.
    /// </summary>
    /// <param name="grid"></param>
    public static void DebugOutputGrid(string[][] grid)
    {
        String textOutput = string.Empty;
        for (int y = 0; y < grid.Length; y++)
        {
            for (int x = 0; x < grid[y].Length; x++)
            {
                textOutput += grid[y][x];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        // The text is built in every build, but it is only logged in a development build.
        if (Debug.isDebugBuild)
        {
            Debug.Log(textOutput);
        }
    }

    /// <summary>
    /// Splits a CSV file into a 2D string array.
    /// </summary>
    /// <param name="csvFile"></param>
    /// <param name="delimiter"></param>
    /// <returns></returns>
    public static string[][] SplitCsvGrid(StreamReader csvFile, char delimiter)
    {
        List<string[]> horizontalArray = new List<string[]>();
        // Peek returns -1 once the stream is used up, so every remaining line is read.
        while (csvFile.Peek() >= 0)
        {
            string line = csvFile.ReadLine();
            // With ',' the line "a,b,,c" gives four cells, the third empty. An empty line gives
            // one empty cell.
            string[] thisString = line.Split(delimiter);
            horizontalArray.Add(thisString);
        }
        string[][] output = new string[horizontalArray.Count][];
        for (int i = 0; i < horizontalArray.Count; i++)
        {
            output[i] = horizontalArray[i];
        }
        return output;
    }
}
