using UnityEngine;

public class BgScrollTest : MonoBehaviour
{
    public Material mat;
    public float speed = 1f;
    public float maxY = 1f;
    public float currY = 0f;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        currY += Time.deltaTime * speed;
        mat.SetFloat("_ScrollY",currY);
        if(currY > maxY)
        {
            currY = 0;
        }

    }

}
