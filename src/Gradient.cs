/*
 * UI mesh effect that recolours each vertex of a Graphic with a vertical blend. The colour runs
 * from bottomColor at the lowest vertex to topColor at the highest and depends only on each
 * vertex's y position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect {

    public Color32 topColor = new Color32(248,217,44,255);

    public Color32 bottomColor = new Color32(255, 255, 255, 255);
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        //获取到顶点数
        int count = vh.currentVertCount;
        if (count == 0)
        {
            return;
        }
        //声明一个集合用来存储所有的顶点
        List<UIVertex> vertexList = new List<UIVertex>();
        //一个临时属性 用于外界判断 顶部在哪里  底部在哪里
        float topY, bottomY, y;
        //遍历 获取到每个顶点
        for(int i = 0; i < count; ++i)
        {
            UIVertex ret = new UIVertex();
            vh.PopulateUIVertex(ref ret, i);
            vertexList.Add(ret);
        }
        //从第一个顶点 给出一个 临时 顶点 和最小 临时顶点
        topY = vertexList[0].position.y;
        bottomY = vertexList[0].position.y;
        // Both bounds start at the first vertex, so no value can be above topY and below bottomY
        // at once, and one else-if is enough.
        for(int i = 1; i < count; ++i)
        {
            float y1 = vertexList[i].position.y; ;
            if(y1 >topY)
            {
                topY = y1;
            }
            else if(y1 < bottomY)
            {
                bottomY = y1;
            }
        }
        //获取到 临时顶点 和最小 临时顶点 的 三角间距 
        y = topY - bottomY;

        for(int i = 0; i < count; ++i)
        {
            UIVertex uIVertex = vertexList[i];
            //通过顶点的设置的颜色  修改间距
            Color32 color = Color32.Lerp(bottomColor, topColor, (uIVertex.position.y - bottomY) / y);
            //给顶点设置上 渐变色
            uIVertex.color = color;
            vh.SetUIVertex(uIVertex, i);
        }
    }

}
