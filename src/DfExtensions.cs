using System;
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The new atlas sits on a fresh GameObject on each call, and the caller owns it.
/// </summary>
public static class DfExtensions
{
    /// <summary>
    /// Generates and populates a dfAtlas from the given texture
    /// </summary>
    /// <param name="atlasTexture">The texture to generate an atlas from</param>
    /// <param name="spriteWidth">The width of each sprite in pixels; atlasTexture's width must be a multiple of it</param>
    /// <param name="spriteHeight">The height of each sprite in pixels; atlasTexture's height must be a multiple of it</param>
    public static dfAtlas GenerateAtlas(this Texture atlasTexture, int spriteWidth, int spriteHeight)
    {
        // A zero sprite size throws DivideByZeroException here before any size check.
        if (atlasTexture.width % spriteWidth != 0)
        {
            throw new ArgumentOutOfRangeException("spriteWidth", "must be a multiple of the texture's width");
        }
        if (atlasTexture.height % spriteHeight != 0)
        {
            throw new ArgumentOutOfRangeException("spriteHeight", "must be a multiple of the texture's height");
        }
        GameObject atlasObject = new GameObject("AtlasObject", typeof(dfAtlas));
        dfAtlas newAtlas = atlasObject.GetComponent<dfAtlas>();
        newAtlas.Material = new Material((Shader)Resources.Load("GUI/DaikonShader"));
        newAtlas.Material.mainTexture = atlasTexture;
        int textureWidth = newAtlas.Material.mainTexture.width;
        int textureHeight = newAtlas.Material.mainTexture.height;
        int columnCount = textureWidth / spriteWidth;
        int rowCount = textureHeight / spriteHeight;
        // This is the size of one sprite in UV units, e.g. 32 / 256 = 0.125.
        float spriteRectWidth = (float)spriteWidth / textureWidth;
        float spriteRectHeight = (float)spriteHeight / textureHeight;

        int spriteIndex = 0;
        List<dfAtlas.ItemInfo> items = new List<dfAtlas.ItemInfo>();
        // UV y runs bottom-up, so the top row comes first and names count left to right from the
        // top-left. For a 4x2 grid of 64px sprites on 256x128, "0" sits at (0, 0.5) and "4" sits
        // at (0, 0).
        for (int row = rowCount - 1; row >= 0; row--)
        {
            for (int column = 0; column < columnCount; column++)
            {
                dfAtlas.ItemInfo item = new dfAtlas.ItemInfo();
                // The multiply is done on ints and the divide on floats.
                float x = column * spriteWidth / (float)(textureWidth);
                float y = row * spriteHeight / (float)(textureHeight);

                // Invariant culture keeps the names as plain digits.
                item.name = spriteIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                item.region = new Rect(x, y, spriteRectWidth, spriteRectHeight);
                items.Add(item);

                spriteIndex++;
            }
        }
        newAtlas.AddItems(items);
        return newAtlas;
    }
}
