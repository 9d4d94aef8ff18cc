/*
 * Fits the main orthographic camera to the screen shape and then to the current level's map. Awake
 * first corrects the camera size for the width-to-height ratio. initLevelConfig then reads the
 * level text and finds the bounding box of positive cells across all matrix sections. It zooms in
 * so that box fills the grid, and writes a centering offset into the shared M_Functions offsets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Random = UnityEngine.Random;
using DG.Tweening;

public class CameraAdjust : MonoBehaviour
{
    void Awake()
    {
        // 0.5625 is 9:16, so 1080x1920 leaves the size unchanged, while 1080x2340 (about 0.4615)
        // divides it by about 0.82, widening the view.
        float w2h = 1f * Screen.width / Screen.height;
        Camera.main.GetComponent<Camera>().orthographicSize /= w2h / 0.5625f;

        // Wider screens get part of the shrink undone: at 0.75 the first step leaves 0.75 of the
        // size and this one multiplies by about 1.21, ending near 0.91.
        if (w2h > 0.62f)
        {
            Camera.main.GetComponent<Camera>().orthographicSize *= w2h / 0.62f;
        }
        initLevelConfig();
    }
    void initLevelConfig()
    {
        // The cast yields null for a missing or non-text resource, and the next line then throws.
        TextAsset txt = Resources.Load("LevelRes/Maps/" + M_GameData.getMapLevel()) as TextAsset;
        String content = txt.text;
        String[] lines = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        // nRow restarts at zero for each MATRIX_ header, so sections share row indices and the box
        // is their union.
        int nRow = 0;
        M_LevelMatrixType type = M_LevelMatrixType.Mix;
        // x min y min x max y max
        int[] beginEnd = { M_Functions.MaxColumn - 1, M_Functions.MaxRow - 1, 0, 0 };
        //添加关卡信息
        for (int i = 0; i < lines.Length; i++)
        {
            String line = lines[i];
            // Short lines are skipped entirely, so a matrix row under four characters does not
            // advance nRow.
            if (line.Length < 4)
            {
                continue;
            }
            if (line.StartsWith("GM"))
            {
                continue;
            }
            if (line.StartsWith("LMT"))
            {
                continue;
            }
            if (line.StartsWith("SSC"))
            {
                continue;
            }
            if (line.StartsWith("CIN1"))
            {
                continue;
            }
            if (line.StartsWith("CIN2"))
            {
                continue;
            }
            if (line.StartsWith("CIN3"))
            {
                continue;
            }
            if (line.StartsWith("BOSS"))
            {
                continue;
            }
            if (line.StartsWith("PC"))
            {
                continue;
            }
            if (line.StartsWith("PEND"))
            {
                continue;
            }
            if (line.StartsWith("ITR"))
            {
                continue;
            }
            if (line.StartsWith("GOAL"))
            {
                continue;
            }
            if (line.StartsWith("PREL"))
            {
                continue;
            }
            if (line.StartsWith("BOMB"))
            {
                continue;
            }
            if (line.StartsWith("CS"))
            {
                continue;
            }
            if (line.StartsWith("HARD"))
            {
                continue;
            }
            if (line.StartsWith("GUIDE"))
            {
                continue;
            }
            if (line.StartsWith("DERIVE"))
            {
                continue;
            }
            if (line.StartsWith("MOD_IM"))
            {
                continue;
            }
            if (line.StartsWith("MATRIX_UP"))
            {
                type = M_LevelMatrixType.Upper;
                nRow = 0;
            }
            else if (line.StartsWith("MATRIX_DOWN"))
            {
                type = M_LevelMatrixType.Bottom;
                nRow = 0;
            }
            else if (line.StartsWith("MATRIX_TOP"))
            {
                type = M_LevelMatrixType.Top;
                nRow = 0;
            }
            else
            {
                //类型-把容器初始化
                String[] nums = line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0, length = nums.Length; j < length; j++)
                {
                    int t = int.Parse(nums[j].Trim());
                    if (t > 0)
                    {
                        // beginEnd is min column, min row, max column, max row, starting at the
                        // far edges so positive cells pull it inward.
                        if (j < beginEnd[0])
                        {
                            beginEnd[0] = j;
                        }
                        if (nRow < beginEnd[1])
                        {
                            beginEnd[1] = nRow;
                        }
                        if (j > beginEnd[2])
                        {
                            beginEnd[2] = j;
                        }
                        if (nRow > beginEnd[3])
                        {
                            beginEnd[3] = nRow;
                        }
                    }
                }
                nRow++;
            }
        }
        int colum = beginEnd[2] - beginEnd[0] + 1;
        int row = beginEnd[3] - beginEnd[1] + 1;
        // The smaller ratio keeps the box inside both ways, and MaxScale caps zoom for tiny
        // levels.
        float scale = 1f * M_Functions.MaxColumn / colum;
        if (scale > (1f * M_Functions.MaxRow / row))
        {
            scale = 1f * M_Functions.MaxRow / row;
        }
        if (scale > M_Functions.MaxScale)
        {
            scale = M_Functions.MaxScale;
        }
        Camera.main.GetComponent<Camera>().orthographicSize /= scale;
        int cellSize = 80;//单个cell占的距离
        Vector2 offset = Vector2.zero;
        // A box whose min and max sum to 8 gets no shift; columns 1 to 5 give 80*(8-6)=160. The
        // row term has the opposite sign.
        offset.x = cellSize * (8 - beginEnd[2] - beginEnd[0]);
        offset.y = cellSize * (beginEnd[3] + beginEnd[1] - 8);
        Debug.Log(offset);
        M_Functions.GamePosOffset = M_Functions.GamePosOffset_Orig + offset;
        M_Functions.GamePosOffsetV3 = M_Functions.GamePosOffset;
    }
}
