/*
 * Flipbook animation over a texture of colCount by rowCount cells. Each frame it picks a cell from
 * elapsed time and fps, then sets the material's main texture scale and offset to that cell.
 */
using UnityEngine;

public class SequenceEffect : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;

    public int rowNumber = 0; //Zero Indexed   
    public int colNumber = 0; //Zero Indexed
    Vector2 offset;

    public int totalCells = 16;
    public int fps = 10;

    void Update()
    {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        int index = (int)(Time.time * fps);
        index = index % totalCells;

        float sizeCol = 1.0f / colCount;
        float sizeRow = 1.0f / rowCount;
        Vector2 size = new Vector2(sizeCol, sizeRow);

        var vIndex = index % colCount;
        var uIndex = index / colCount;

        float offsetCol = (vIndex + colNumber) * size.x;
        // Rows count down from the top because texture v runs upward. With 4x4 cells, fps 10 and
        // time 2.35, the index is 23 % 16 = 7, giving column 3, row 1 and offset (0.75, 0.5).
        float offsetRow = (1.0f - size.y) - (uIndex + rowNumber) * size.y;
        Vector2 offset = new Vector2(offsetCol, offsetRow);
        renderer.material.SetTextureScale("_MainTex", size);
        renderer.material.SetTextureOffset("_MainTex", offset);
    }
}
