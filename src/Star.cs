/*
 * Holds one board piece's colour, its row and column and a visit mark, and once updatePosition is
 * called glides it each frame toward desPosition until x and y match.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    public int color;                       //颜色索引，starPrefabs中的位置
    public bool selected;                   //是否已被选中（查找时的访问标记）
    public Vector2 desPosition;             //目标位置（世界坐标）

    private int index_i;                    //所在行
    private int index_j;                    //所在列
    private bool isMoving;                  //是否正在移向目标位置
    private float speed = 10f;              //每秒移动的世界单位

    public void setIndex_ij(int i, int j)
    {
        index_i = i;
        index_j = j;
    }

    public int GetIndexI()
    {
        return index_i;
    }

    public int GetIndexJ()
    {
        return index_j;
    }

    //开始移向desPosition
    public void updatePosition()
    {
        isMoving = true;
    }

    private void Update()
    {
        if (isMoving)
        {
            // MoveTowards never overshoots, so the exact match is reached. At 10 units a second
            // and 1/30 s frames a star moves about 1/3 unit a frame, crossing one unit in about
            // three frames.
            transform.position = Vector3.MoveTowards(transform.position, desPosition, speed * Time.deltaTime);
            if (transform.position.x == desPosition.x && transform.position.y == desPosition.y)
            {
                isMoving = false;
            }
        }
    }
}
