using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;
public class Test : MonoBehaviour
{
    private void Awake()
    {
        this.m_template.enabled = false;
        for (int i = 0; i < 16; i++)
        {
            int x = i % 4;
            int y = i / 4;
            UISprite uisprite = UnityEngine.Object.Instantiate<UISprite>(this.m_template);
            uisprite.transform.parent = this.m_template.transform.parent;
            uisprite.transform.localScale = Vector3.one;
            uisprite.transform.localPosition = Vector3.zero;
            uisprite.enabled = false;
            this.m_units.Add(new GridPos(x, y), uisprite);
        }
        this.ResetGame();
    }

    public void ResetGame()
    {
        foreach (GridPos gridPos in this.m_units.Keys)
        {
            int num = UnityEngine.Random.Range(0, 3);
            this.m_units[gridPos].name = num.ToString();
            this.m_units[gridPos].spriteName = string.Format("btn_{0}", num.ToEnum<RPS>().ToString().ToLower());
            this.m_units[gridPos].transform.localPosition = new Vector3((float)(-380 + gridPos.X * 254), (float)(326 - gridPos.Y * 220));
            this.m_units[gridPos].enabled = true;
        }
        this.m_label.text = "Clear the board with only one element left to win!";
        this.m_gameWin = false;
    }

    public void OnPressed()
    {
        if (this.m_gameWin)
        {
            return;
        }
        this.m_startPos = Input.mousePosition;
    }

    public void OnReleased()
    {
        if (this.m_gameWin)
        {
            return;
        }
        Vector3 vector = Input.mousePosition;
        float num = vector.x - this.m_startPos.x;
        float num2 = vector.y - this.m_startPos.y;
        if (num <= -100f)
        {
            this.TryMoveXDirection(true);
        }
        else if (num >= 100f)
        {
            this.TryMoveXDirection(false);
        }
        else if (num2 >= 100f)
        {
            this.TryMoveYDirection(true);
        }
        else if (num2 <= -100f)
        {
            this.TryMoveYDirection(false);
        }
    }

    private void TryMoveYDirection(bool up)
    {
        bool flag = false;
        for (int i = 0; i < 4; i++)
        {
            if (up)
            {
                List<int> list = new List<int>();
                for (int j = 0; j < 3; j++)
                {
                    GridPos gridPos = new GridPos(i, j);
                    GridPos top = new GridPos(i, j + 1);
                    if (this.m_units[gridPos].enabled)
                    {
                        while (top.Y < 4 && !this.m_units[top].enabled)
                        {
                            top = top.GetTop(1);
                            j++;
                        }
                        if (top.Y < 4)
                        {
                            int num = int.Parse(this.m_units[gridPos].name);
                            int num2 = int.Parse(this.m_units[top].name);
                            if ((num - num2 + 3) % 3 == 1)
                            {
                                this.m_units[top].enabled = false;
                                j++;
                                list.Add(gridPos.Y);
                            }
                        }
                    }
                }
                int num3 = 0;
                for (int k = 0; k < 4; k++)
                {
                    GridPos gridPos2 = new GridPos(i, k);
                    if (this.m_units[gridPos2].enabled)
                    {
                        bool highlight = list.Remove(k);
                        Vector3 endPosition = new Vector3((float)(-380 + i * 254), (float)(326 - num3 * 220));
                        if (k != num3)
                        {
                            flag = true;
                        }
                        this.StartTask(this.MoveCoroutine(gridPos2, new GridPos(i, num3), endPosition, highlight));
                        num3++;
                    }
                }
            }
            else
            {
                List<int> list2 = new List<int>();
                for (int l = 3; l > 0; l--)
                {
                    GridPos gridPos3 = new GridPos(i, l);
                    GridPos gridPos4 = new GridPos(i, l - 1);
                    if (this.m_units[gridPos3].enabled)
                    {
                        while (gridPos4.Y >= 0 && !this.m_units[gridPos4].enabled)
                        {
                            gridPos4 = gridPos4.GetBelow(1);
                            l--;
                        }
                        if (gridPos4.Y >= 0)
                        {
                            int num4 = int.Parse(this.m_units[gridPos3].name);
                            int num5 = int.Parse(this.m_units[gridPos4].name);
                            if ((num4 - num5 + 3) % 3 == 1)
                            {
                                this.m_units[gridPos4].enabled = false;
                                l--;
                                list2.Add(gridPos3.Y);
                            }
                        }
                    }
                }
                int num6 = 3;
                for (int m = 3; m >= 0; m--)
                {
                    GridPos gridPos5 = new GridPos(i, m);
                    if (this.m_units[gridPos5].enabled)
                    {
                        bool highlight2 = list2.Remove(m);
                        Vector3 endPosition2 = new Vector3((float)(-380 + i * 254), (float)(326 - num6 * 220));
                        if (m != num6)
                        {
                            flag = true;
                        }
                        this.StartTask(this.MoveCoroutine(gridPos5, new GridPos(i, num6), endPosition2, highlight2));
                        num6--;
                    }
                }
            }
        }
        if (flag)
        {
            this.StartTask(this.GenerateCoroutine());
        }
        else if (this.GameWin())
        {
            this.m_gameWin = true;
            this.m_label.text = "YOU WIN!";
        }
    }

    private void TryMoveXDirection(bool left)
    {
        bool flag = false;
        for (int i = 0; i < 4; i++)
        {
            if (left)
            {
                List<int> list = new List<int>();
                for (int j = 0; j < 3; j++)
                {
                    GridPos gridPos = new GridPos(j, i);
                    GridPos right = new GridPos(j + 1, i);
                    if (this.m_units[gridPos].enabled)
                    {
                        while (right.X < 4 && !this.m_units[right].enabled)
                        {
                            right = right.GetRight(1);
                            j++;
                        }
                        if (right.X < 4)
                        {
                            int num = int.Parse(this.m_units[gridPos].name);
                            int num2 = int.Parse(this.m_units[right].name);
                            if ((num - num2 + 3) % 3 == 1)
                            {
                                this.m_units[right].enabled = false;
                                j++;
                                list.Add(gridPos.X);
                            }
                        }
                    }
                }
                int num3 = 0;
                for (int k = 0; k < 4; k++)
                {
                    GridPos gridPos2 = new GridPos(k, i);
                    if (this.m_units[gridPos2].enabled)
                    {
                        bool highlight = list.Remove(k);
                        Vector3 endPosition = new Vector3((float)(-380 + num3 * 254), (float)(326 - i * 220));
                        if (k != num3)
                        {
                            flag = true;
                        }
                        this.StartTask(this.MoveCoroutine(gridPos2, new GridPos(num3, i), endPosition, highlight));
                        num3++;
                    }
                }
            }
            else
            {
                List<int> list2 = new List<int>();
                for (int l = 3; l > 0; l--)
                {
                    GridPos gridPos3 = new GridPos(l, i);
                    GridPos gridPos4 = new GridPos(l - 1, i);
                    if (this.m_units[gridPos3].enabled)
                    {
                        while (gridPos4.X >= 0 && !this.m_units[gridPos4].enabled)
                        {
                            gridPos4 = gridPos4.GetLeft(1);
                            l--;
                        }
                        if (gridPos4.X >= 0)
                        {
                            int num4 = int.Parse(this.m_units[gridPos3].name);
                            int num5 = int.Parse(this.m_units[gridPos4].name);
                            if ((num4 - num5 + 3) % 3 == 1)
                            {
                                this.m_units[gridPos4].enabled = false;
                                l--;
                                list2.Add(gridPos3.X);
                            }
                        }
                    }
                }
                int num6 = 3;
                for (int m = 3; m >= 0; m--)
                {
                    GridPos gridPos5 = new GridPos(m, i);
                    if (this.m_units[gridPos5].enabled)
                    {
                        bool highlight2 = list2.Remove(m);
                        Vector3 endPosition2 = new Vector3((float)(-380 + num6 * 254), (float)(326 - i * 220));
                        if (m != num6)
                        {
                            flag = true;
                        }
                        this.StartTask(this.MoveCoroutine(gridPos5, new GridPos(num6, i), endPosition2, highlight2));
                        num6--;
                    }
                }
            }
        }
        if (flag)
        {
            this.StartTask(this.GenerateCoroutine());
        }
        else if (this.GameWin())
        {
            this.m_gameWin = true;
            this.m_label.text = "YOU WIN!";
        }
    }

    private IEnumerator MoveCoroutine(GridPos pos, GridPos endPos, Vector3 endPosition, bool highlight)
    {
        if (!pos.Equals(endPos))
        {
            this.m_units[endPos].name = this.m_units[pos].name;
            this.m_units[endPos].spriteName = this.m_units[pos].spriteName;
            this.m_units[endPos].enabled = true;
            this.m_units[endPos].transform.localPosition = this.m_units[pos].transform.localPosition;
            this.m_units[pos].enabled = false;
            TweenPosition.Begin(this.m_units[endPos].gameObject, 0.1f, endPosition);
            yield return new WaitForSeconds(0.1f);
        }
        if (highlight)
        {
            this.m_units[endPos].GetComponent<PulseWidget>().Begin();
            yield return new WaitForSeconds(0.1f);
            this.m_units[endPos].GetComponent<PulseWidget>().Reset();
        }
        yield break;
    }

    private IEnumerator GenerateCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        List<GridPos> list = new List<GridPos>();
        foreach (GridPos gridPos in this.m_units.Keys)
        {
            if (!this.m_units[gridPos].enabled)
            {
                list.Add(gridPos);
            }
        }
        if (list.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            int num = UnityEngine.Random.Range(0, 3);
            this.m_units[list[index]].name = num.ToString();
            this.m_units[list[index]].spriteName = string.Format("btn_{0}", num.ToEnum<RPS>().ToString().ToLower());
            this.m_units[list[index]].transform.localPosition = new Vector3((float)(-380 + list[index].X * 254), (float)(326 - list[index].Y * 220));
            this.m_units[list[index]].enabled = true;
        }
        yield break;
    }

    private bool GameWin()
    {
        int num = 0;
        foreach (GridPos gridPos in this.m_units.Keys)
        {
            if (this.m_units[gridPos].enabled)
            {
                num++;
            }
        }
        return num == 1;
    }

    [SerializeField]
    private UISprite m_template;

    [SerializeField]
    private UILabel m_label;

    private Vector3 m_startPos;

    private bool m_gameWin;

    private Dictionary<GridPos, UISprite> m_units = new Dictionary<GridPos, UISprite>();
}
