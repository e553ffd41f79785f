/*
 * Converts classic map pictures into element grids by sampling four pixels per cell and matching
 * them to fixed colors, then saves each grid as a Classical map. For each cell, water, tree or ice
 * in any corner wins; otherwise the majority of brick or iron corners picks a quarter, half,
 * three-quarter or full wall, and the corner pattern sets its rotation. Ties, including no brick
 * or iron at all, leave the cell empty. Finally the standard base layout from GameMapManager
 * overwrites the base and spawn cells, so generation depends on that singleton.
 */
using UnityEngine;
using TankMission;

namespace TankMission
{
/// <summary>
/// 生成AI或者玩家战斗关卡的地图，根据图片，使用像素颜色确定游戏元素。
/// </summary>
public class MapGenerator : MonoBehaviour
{

    /// <summary>
    /// Half a cell in pixels; a whole cell spans length * 2 = 16 pixels.
    /// </summary>
    private int length = 8;
    /// <summary>
    /// Pixel position of the first cell in the picture.
    /// </summary>
    private int startX = 23;
    private int startY = 14;
    public CustomMapContent customMapContent;
    public Texture2D[] pictures;
    /// <summary>
    /// Reference colors filled once in Awake; samples must equal them exactly to count.
    /// </summary>
    private Color emptyInClassicMap ;
    private Color brickInClassicMap ;
    private Color IronInClassicMap ;
    private Color waterInClassicMap ;
    private Color treeInClassicMap ;
    private Color iceInClassicMap ;

    private void InitColor()
    {
        ColorUtility.TryParseHtmlString("#050505", out emptyInClassicMap);
        ColorUtility.TryParseHtmlString("#A70000", out brickInClassicMap);
        ColorUtility.TryParseHtmlString("#FFFFFF", out IronInClassicMap);
        ColorUtility.TryParseHtmlString("#233BEF", out waterInClassicMap);
        ColorUtility.TryParseHtmlString("#83D313", out treeInClassicMap);
        ColorUtility.TryParseHtmlString("#757575", out iceInClassicMap);
    }
    void Awake()
    {
        InitColor();
    }
    /// <summary>
    /// 将根据图片生成的地图储存在本地，等待读取使用。
    /// </summary>
    public void OnButton()
    {

        // Each picture's asset name becomes the map name; the custom map list is refreshed after
        // all are saved.
        foreach (var texture in pictures)
        {
            GameDataManager.SaveMap(GenerateClassicMap(texture),texture.name,MapType.Classical);
        }
        customMapContent.UpdateContent();
    }
    /// <summary>
    /// Generates the classic map referring to picture
    /// </summary>
    /// <returns>The classic map.</returns>
    /// <param name="picture">经过调整的，用于生成地图的图片，应当转化到480*480。</param>
    public MapElement[,] GenerateClassicMap(Texture2D picture)
    {
        MapElement[,] map = new MapElement[Config.MAP_LENGTH, Config.MAP_LENGTH];
        // Corner samples indexed clockwise from top-left: 0 top-left, 1 top-right, 2 bottom-right,
        // 3 bottom-left; the index is also cast directly to the rotation below.
        Color[] TopleftToBottomRightColors = new Color[4];
        //图片位置调整到23，14开始。
        int x;
        int y;
        bool hasSet=false;
        //开始循环替换图片
        for (int i = 0; i < Config.MAP_LENGTH; i++)
        {
            for (int j = 0; j < Config.MAP_LENGTH; j++)
            {
                // Records whether this cell has been given a type; the empty fallback at the end
                // depends on it being reset for every cell.
                hasSet=false;
                //1map的左上角元素的左上角点
                x = startX + j * length * 2;
                // Columns and rows step 16 pixels from (23, 14), so cell (1, 2) samples from x 55,
                // y 30. GetPixel counts y from the bottom, so y + length is the upper row, which
                // is why the sample at (x, y) goes to index 3 and (x, y + length) to index 0.
                y = startY + i * length * 2;
                //1左上 2右上 3右下 4左下；
                TopleftToBottomRightColors[3] = picture.GetPixel(x, y);
                TopleftToBottomRightColors[2] = picture.GetPixel(x + length, y);
                TopleftToBottomRightColors[0] = picture.GetPixel(x, y + length);
                TopleftToBottomRightColors[1] = picture.GetPixel(x + length, y + length);

                //扫墙和铁墙之前已经确定没有水，冰，树
                foreach (Color sampleColor in TopleftToBottomRightColors)
                {
                    //水
                    if (sampleColor == waterInClassicMap)
                    {
                        // The first special color found, scanning corners 0 to 3, decides the
                        // cell; its rotation is left at the default.
                        map[i, j].type = ObjectType.Water;
                        hasSet = true;
                        break;
                    }
                    //树
                    else if (sampleColor == treeInClassicMap)
                    {
                        map[i, j].type = ObjectType.Tree;
                        hasSet = true;
                        break;
                    }
                    //冰
                    else if (sampleColor == iceInClassicMap)
                    {
                        map[i, j].type = ObjectType.Ice;
                        hasSet = true;
                        break;
                    }
                }
                
                if (!hasSet)//无水，无冰，无树
                {
                    // Only brick and iron samples are counted; any other color counts for neither.
                    int brickCount = 0;
                    int ironCount = 0;
                    
                    //计算阻挡砖与铁的数量
                    for(int ci = 0; ci < 4; ci++)
                    {
                        if (TopleftToBottomRightColors[ci] == brickInClassicMap)
                        {
                            brickCount++;
                        }
                        else if (TopleftToBottomRightColors[ci] == IronInClassicMap)
                        {
                            ironCount++;
                        }
                    }
                    //砖墙数量大
                    if (brickCount > ironCount)
                    {

                        // Brick has the majority, so brickCount (1 to 4) gives the wall size.
                        switch (brickCount)
                        {
                            // The single brick corner's index becomes the rotation, e.g. brick
                            // only at bottom-right gives rotation 2.
                            case 1://1/4砖墙
                                    map[i, j].type = ObjectType.BrickQuarter;
                                    for (int ci = 0; ci < 4; ci++)
                                    {
                                        if (TopleftToBottomRightColors[ci] == brickInClassicMap)
                                        {
                                            map[i, j].rotation = (Rotation)ci;
                                        }
                                    }
                                    hasSet = true;
                                    break;
                            // Looks for two clockwise-adjacent brick corners, wrapping 3 to 0; the
                            // first of the pair is the rotation, so bricks at 0 and 1 give 0 and
                            // bricks at 3 and 0 give 3.
                            case 2://半砖墙
                                    map[i, j].type = ObjectType.BrickHalf;
                                    for (int ci = 0; ci < 4; ci++)
                                    {
                                        if (TopleftToBottomRightColors[ci] == brickInClassicMap)
                                        {
                                            if (TopleftToBottomRightColors[(ci+1)<4?(ci+1):0] == brickInClassicMap)
                                            {
                                                map[i, j].rotation = (Rotation)ci;
                                                hasSet = true;
                                            }
                                        }
                                    }
                                    // No adjacent pair means the bricks are diagonal: corners 0
                                    // and 2 give E, otherwise corners 1 and 3 give F.
                                    if (!hasSet)
                                    {
                                        if (TopleftToBottomRightColors[0] == brickInClassicMap && TopleftToBottomRightColors[2] == brickInClassicMap)
                                        {
                                            map[i, j].rotation = Rotation.E;
                                            //左上右下
                                        }
                                        else
                                        {
                                            map[i, j].rotation = Rotation.F;

                                            //左下右上
                                        }
                                        hasSet = true;
                                    }

                                    break;
                            // Exactly one corner lacks brick, and the rotation is the corner just
                            // after it clockwise: a missing corner 2 gives rotation 3, a missing
                            // corner 3 gives 0.
                            case 3:
                                
                                map[i, j].type =ObjectType.BrickThreeQuarters;
                                for (int ci = 0; ci < 4; ci++)
                                {
                                    if (TopleftToBottomRightColors[(ci-1)<0?3:(ci-1)] != brickInClassicMap)
                                    {
                                        map[i, j].rotation = (Rotation)ci;
                                        hasSet = true;
                                    }
                                }
                                break;

                            case 4:
                                
                                    //全砖
                                    map[i, j].type =ObjectType.BrickFull;
                                    map[i, j].rotation = Rotation.A;
                                    hasSet = true;
                                break;
                            default:
                                break;
                        }
                    }
                    //铁墙多
                    else if (brickCount < ironCount)
                    {
                        // Iron majority applies the same corner rules as the brick cases,
                        // producing the iron wall variants.
                        switch (ironCount)
                        {
                            case 1://1/4铁墙
                                    map[i, j].type = ObjectType.IronQuarter;
                                    for (int ci = 0; ci < 4; ci++)
                                    {
                                        if (TopleftToBottomRightColors[ci] == IronInClassicMap)
                                        {
                                            map[i, j].rotation = (Rotation)ci;
                                        }
                                    }
                                    hasSet = true;
                                    break;
                            case 2://半铁墙
                                    map[i, j].type = ObjectType.IronHalf;
                                    for (int ci = 0; ci < 4; ci++)
                                    {
                                        if (TopleftToBottomRightColors[ci] == IronInClassicMap)
                                        {
                                            if (TopleftToBottomRightColors[(ci+1)<4?(ci+1):0] == IronInClassicMap)
                                            {
                                                map[i, j].rotation = (Rotation)ci;
                                                hasSet = true;
                                            }
                                        }
                                    }
                                    // Diagonal iron: corners 0 and 2 give E, otherwise F.
                                    if (!hasSet)
                                    {
                                        if (TopleftToBottomRightColors[0] == IronInClassicMap && TopleftToBottomRightColors[2] == IronInClassicMap)
                                        {
                                            map[i, j].rotation = Rotation.E;
                                            //左上右下
                                        }
                                        else
                                        {
                                            map[i, j].rotation = Rotation.F;
                                        
                                            //左下右上
                                        }
                                        hasSet = true;
                                    }

                                    break;
             
                            // Rotation is the corner following the single non-iron corner,
                            // wrapping 0 back to 3.
                            case 3:
                                
                                map[i, j].type = ObjectType.IronThreeQuarters;
                                for (int ci = 0; ci < 4; ci++)
                                {
                                    if (TopleftToBottomRightColors[(ci-1)<0?3:(ci-1)] != IronInClassicMap)
                                    {
                                        map[i, j].rotation = (Rotation)ci;
                                        hasSet = true;
                                    }
                                }
                                break;

                            case 4:
                                
                                    //全铁
                                    map[i, j].type = ObjectType.IronFull;
                                    map[i, j].rotation = Rotation.A;
                                    hasSet = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
                //最后将无元素的置为空
                if (!hasSet)
                {
                    // Reached when brick and iron counts are equal, e.g. two of each or neither
                    // present.
                    map[i, j].type = ObjectType.Empty;
                    map[i, j].rotation = Rotation.A;
                }
            }
        }
        // Overwrites base and spawn cells with the fixed layout; GetInstance creates the
        // GameMapManager object if none exists yet.
        GameMapManager.GetInstance().SetBase(ref map);
        
        return map;
    }

}
}
