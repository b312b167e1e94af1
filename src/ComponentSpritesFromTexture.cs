/*
 * Cuts a sprite sheet into equal cells, read left to right and top to bottom, and sizes the
 * object's RectTransform to one cell. The string overload loads the texture from Resources and
 * passes it to the texture overload. GetSprite then hands out the cut sprites by index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

    public class ComponentSpritesFromTexture : MonoBehaviour 
    {
        public List<Sprite> m_sprites;

        public void LoadSprites(Texture2D tex, int pixelWidth, int pixelHeight, int numCols, int numSprites)
        {
            // Each call replaces the previous list.
            m_sprites = new List<Sprite>();

            int currentCol = 0;
            int currentRow = 0;
            for (int i = 0; i < numSprites; ++i)
            {
                Sprite sprite = Sprite.Create
                (
                    tex,
                    new Rect(currentCol * pixelWidth, tex.height - ((currentRow + 1) * pixelHeight), pixelWidth, pixelHeight),
                    new Vector2(0.5f, 0.5f), 
                    100.0f
                );

                m_sprites.Add(sprite);

                ++currentCol;
                // Wraps to the next row after numCols cells; numSprites may stop partway through a
                // row.
                if(currentCol >= numCols)
                {
                    currentCol = 0;
                    ++currentRow;
                }
            }

            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pixelWidth);
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pixelHeight);
        }

        public void LoadSprites(string texString, int pixelWidth, int pixelHeight, int numCols, int numSprites)
        {
            Texture2D tex = Resources.Load<Texture2D>(texString);

            LoadSprites(tex, pixelWidth, pixelHeight, numCols, numSprites);
        }

        public Sprite GetSprite(int index)
        {
            if(index < 0 || index >= m_sprites.Count)
            {
                if(Debug.isDebugBuild)
                {
                    Debug.LogError("Index not present in sprite array");
                }
                return null;
            }

            return m_sprites[index];
        }
    }
