/*
 * Moves an obstacle ball toward the player while the shared DomesticationManager is in its Game
 * state, and reports it to the server as passed once it leaves the play area. Touching the
 * animal's collider sets the shared state to Fail, stops the background music and shows the
 * game-over info, while touching another ball makes this one take on that ball's speed.
 */
using LitJson;
using UnityEngine;

public class BallsContror : MonoBehaviour
{
    public float speed;
    public int barrierID;

    Rigidbody rgd;
    void Start()
    {
        rgd = GetComponent<Rigidbody>();
    }

    private void LateUpdate()
    {
        // Movement and the exit checks run only in the Game state, so Ready, Fail or Successful
        // freezes every ball where it is.
        if (DomesticationManager.instance.domStatus == DomesticationManager.DomesticatioStatus.Game)
        {
            // Translate uses the ball's own axes; with speed 5 at 60 fps, a frame moves it about
            // 0.083 units back along its local z.
            gameObject.transform.Translate(0, 0, -Time.deltaTime * speed);
            // Any of three bounds ends the ball's run: local z at or below 1, local x outside
            // -13.79 to -6.85, or local y outside -1 to 0.5. Each sends the same
            // CheckParkourGameData with the game and barrier IDs before destroying the ball.
            if (gameObject.transform.localPosition.z <= 1)
            {
                CheckParkourGameData data = new CheckParkourGameData();
                data.GameID = DomesticationManager.instance.GameID;
                data.BarrierID = barrierID;
                WSManager.instance.Send(JsonMapper.ToJson(data));
                Destroy(this.gameObject);
            }
            else if (gameObject.transform.localPosition.x <= -13.79f || gameObject.transform.localPosition.x >= -6.85f)
            {
                CheckParkourGameData data = new CheckParkourGameData();
                data.GameID = DomesticationManager.instance.GameID;
                data.BarrierID = barrierID;
                WSManager.instance.Send(JsonMapper.ToJson(data));
                Destroy(this.gameObject);
            }
            else if (gameObject.transform.localPosition.y < -1f || gameObject.transform.localPosition.y > 0.5f)
            {
                CheckParkourGameData data = new CheckParkourGameData();
                data.GameID = DomesticationManager.instance.GameID;
                data.BarrierID = barrierID;
                WSManager.instance.Send(JsonMapper.ToJson(data));
                Destroy(this.gameObject);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "animCollider" && DomesticationManager.instance.domStatus == DomesticationManager.DomesticatioStatus.Game)
        {
            DomesticationManager.instance.domStatus = DomesticationManager.DomesticatioStatus.Fail;
            AudioManager.Instance.CloseBgMusic(0);//关闭音乐
            DomesticationManager.instance.GameOverInfo();
            Destroy(this.gameObject);
        }
        else if (collision.collider.tag == "ball" && DomesticationManager.instance.domStatus == DomesticationManager.DomesticatioStatus.Game)
        {
            // Copies the other ball's current speed, so the two then move at the same rate.
            speed = collision.transform.GetComponent<BallsContror>().speed;
        }
    }
}
