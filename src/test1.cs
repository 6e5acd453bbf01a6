/*
 * Paints white circles into a texture at the mouse position while the left button is held, and
 * logs raycast results. Each frame, Update casts a ray from the cam camera, draws it in the Scene
 * view, and uses setCount to capture the first point of each press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class test1 : MonoBehaviour
{
    public Texture2D tt2d;

    public Camera cam;

    Vector2 onePoint;
    Vector2 twoPoint;
    /// <summary>
    /// Counts the frames of the current press; it goes back to 0 when the button is released.
    /// </summary>
    int setCount;  

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // 使用Camera.main.ScreenPointToRay()方法將接收到的點擊位置投射出一條射線
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Input.GetMouseButton(0))
        {
            Debug.Log(Physics.Raycast(ray, out RaycastHit hit));
            // 輸出射線是否相交與滑鼠位置
            Debug.Log(Input.mousePosition);



            Debug.Log("e04");
            
            int radius = 30; // 圓形的半徑為30
            int sqrRadius = radius * radius;
            // Screen pixel coordinates are used directly as texture pixel coordinates.
            int centerX = (int)Input.mousePosition.x;
            int centerY = (int)Input.mousePosition.y;

            // 將圓形範圍內的像素塗白
            for (int x = centerX - radius; x < centerX + radius + 1; x++)
            {
                for (int y = centerY - radius; y < centerY + radius + 1; y++)
                {
                    // Strict comparison: with radius 30, a pixel exactly 30 away, such as (centerX
                    // + 30, centerY), is not painted.
                    if ((centerX - x) * (centerX - x) + (centerY - y) * (centerY - y) < sqrRadius)
                    {
                        tt2d.SetPixel(x, y, new Color(1f, 1f, 1f, 1f));
                    }
                }
            }
            // 將修改後的貼圖應用到Sprite上
            tt2d.Apply();



            // Only the first frame of a press sets onePoint.
            if (setCount == 0)
            {
                onePoint = new Vector2((int)Input.mousePosition.x, (int)Input.mousePosition.y);
            }
            
            setCount++;
        }

        if (Input.GetMouseButtonUp(0))
        {
            setCount = 0;
        }


        // 將射線繪製出來
        Debug.DrawRay(ray.origin, ray.direction * 5, Color.red);
    }

    public void OnMouseDrag(PointerEventData eventData)
    {
        Debug.Log("幹");
        
    }

  
    void mousCheck()
    {
         // 取得滑鼠點擊的螢幕座標，轉換為世界座標
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Debug.Log(mousePos);
        // 射線檢查要打到的物件
        Debug.Log(Physics2D.Raycast(mousePos, Vector2.zero).transform.name);
    }
}
