/*
 * Moves a 2D creature with Rigidbody2D pushes and per-frame turning toward a goal point, and keeps
 * its type and name in PlayerPrefs. Each Update takes one of three paths. When FoodManager reports
 * food, the creature steers and pushes toward the food nearest its mouse point. While a move is
 * under way, it counts the move down. Once stopped, it turns gradually toward a random goal and
 * pushes forward when the timer ends and the goal lies within 90 degrees. A stored type of 0 means
 * no type has been chosen; Update does nothing then. Larger scales give stronger pushes and slower
 * turning.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public Text nameText;
    public List<GameObject> spritePrefabList = new List<GameObject>();

    private float speed = 0.2f;
    /// <summary>
    /// True from a forward push until EndMove; wall collisions are handled only while it is set.
    /// </summary>
    private bool isMoving;
    private float moveTimer;
    private Vector3 goalPos;
    public bool isFlip;
    private FoodManager foodManager;
    private GameObject mousePosObj;

    private float foodMoveSpeed = 1.5f;
    private bool isFoodEatEndWait;

    private bool isAfterFoodFirstRandomMove;

    private Rigidbody2D rigidbody2D;
    private SpriteRenderer spriteRenderer;

    private string playerTypeSaveKey = "playerType";
    private string playerNameSaveKey = "playerName";

    void Start()
    {
        foodManager = FindObjectOfType<FoodManager>();

        rigidbody2D = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        if (GetPlayerType() == 0)
        {
            SetPlayerType(1);
            SetPlayerName(Define.DEFAULT_PLAYER_NAME);
            SetPlayerGraphic();

            GoForward();

            FindObjectOfType<AppManager>().ShowNewDialog();
        }
        else
        {
            SetPlayerGraphic();

            UpdatePlayerNameText();
            // Gives a restored creature a random heading up to 90 degrees to either side before
            // its first push.
            transform.eulerAngles += new Vector3(0, 0, Random.Range(-90.0f, 90.0f));
            GoForward();
        }
    }

    void Update()
    {
        bool isDispFoodPos = false;

        if (GetPlayerType() == 0)
        {
            return;
        }


        if (foodManager.IsFoodExist() && !isFoodEatEndWait)
        {
            StartMoveToFood();

            isDispFoodPos = true;
        }
        else
        {
            if (isMoving && !isFoodEatEndWait)
            {
                // While moving, only the timer runs; the push from GoForward carries the body
                // until the timer expires and EndMove picks a new goal.
                moveTimer -= Time.deltaTime;

                if (moveTimer <= 0)
                {
                    EndMove();
                }
            }
            else
            {
                // ＜ねらい＞
                // 停止後の１点目では少しゆっくりめに回転
                // 該当点で向きを調整したら、そのまままっすぐ進むように
                // 逆方向のときは方向を変えるための直進をさせないようにする
                // ＜やり方＞
                // 目標地点にむけたベクトルを内積で出して向きを調整
                // 後は上記

                float rot = GetTheta();

                // Steering runs every frame while stopped. A new push has to wait for the
                // SetMoveTimer countdown, the sprite check and a goal less than 90 degrees off the
                // heading, so the creature does not push while facing away from its goal.
                LookAtGoal(rot);
                DownSpeed();

                moveTimer -= Time.deltaTime;

                if (moveTimer <= 0 && IsCanAddForwardForce() && Mathf.Abs(rot) < 90)
                {
                    GoForward();
                    isFoodEatEndWait = false;
                }
            }
        }
    }

    private void DecideRandomGoal()
    {
        // Half the scale keeps the goal away from the area's edges; at scale 1, x ranges from -2.3
        // to 2.3 and y from -3.5 to 4.0.
        float offsetY = transform.localScale.y * 1.00f / 2;
        float randomX = Random.Range(-2.8f + offsetY, 2.8f - offsetY);
        float randomY = Random.Range(-4.0f + offsetY, 4.5f - offsetY);
        goalPos = new Vector3(randomX, randomY, -0.1f);
    }

    private void GoForward()
    {
        isMoving = true;

        // Cutting velocity to a tenth before adding force keeps a new push from stacking on
        // leftover motion.
        rigidbody2D.velocity = rigidbody2D.velocity * 0.1f;
        rigidbody2D.AddForce(transform.up * Random.Range(7.5f, 15.0f) * GetAddForceMagnification());

        // The move lasts 5 to 10 seconds before the countdown in Update calls EndMove.
        moveTimer = Random.Range(5.0f, 10f);
    }

    private void GoBack()
    {
        rigidbody2D.velocity = rigidbody2D.velocity * 0.1f;
        // Negative force pushes the body backward along its facing, away from the wall it hit.
        rigidbody2D.AddForce(transform.up * Random.Range(-7.5f, -3.5f) * GetAddForceMagnification());
    }

    private void StartMoveRandom()
    {
        Debug.Log("StartMoveRandom");
        isMoving = true;

        rigidbody2D.velocity = rigidbody2D.velocity * 0.1f;
        rigidbody2D.AddForce(transform.up * Random.Range(10.0f, 15.0f) * GetAddForceMagnification());
    }

    /**
     * 目標に向くように向きを調整
    */
    private void LookAtGoal(float rot)
    {
        // Caps turning at 10 to 20 degrees per second, divided by the force multiplier when that
        // exceeds 1; at 60 fps with a multiplier of 2, that is about 0.08 to 0.17 degrees per
        // frame.
        float maxRot = Random.Range(10.0f, 20.0f) * Time.deltaTime / Mathf.Max(1, GetAddForceMagnification());
        if (rot > maxRot)
        {
            rot = maxRot;
        }
        else if (rot < -maxRot)
        {
            rot = -maxRot;
        }
        transform.eulerAngles += new Vector3(0, 0, rot);
    }

    /**
     * 目標に向くように向きを調整(一瞬向いてくれる)
    */
    private void LookAtGoalImmediately(float rot)
    {
        // Same clamp at 30 to 60 degrees per second, used while heading for food.
        float maxRot = Random.Range(30.0f, 60.0f) * Time.deltaTime / Mathf.Max(1, GetAddForceMagnification());
        if (rot > maxRot)
        {
            rot = maxRot;
        }
        else if (rot < -maxRot)
        {
            rot = -maxRot;
        }
        transform.eulerAngles += new Vector3(0, 0, rot);
    }

    // 移動終了
    private void EndMove()
    {
        Debug.Log("EndMove");
        isMoving = false;
        isAfterFoodFirstRandomMove = false;
        // After a move ends, the creature rests 3 to 6 seconds, turning toward the new goal,
        // before its next push.
        SetMoveTimer();

        // 目標をリセット
        DecideRandomGoal();
    }

    private void SetMoveTimer()
    {
        moveTimer = Random.Range(3.0f, 6.0f);
    }

    // 減速
    private void DownSpeed()
    {
        // Removes 5% of velocity per second of frame time; DownSpeedFast removes 50%.
        rigidbody2D.velocity = rigidbody2D.velocity * (1.0f - 0.05f * Time.deltaTime);
    }

    // 減速
    private void DownSpeedFast()
    {
        rigidbody2D.velocity = rigidbody2D.velocity * (1.0f - 0.5f * Time.deltaTime);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        Debug.Log("OnCollisionEnter2D:" + isMoving);

        // Reacts only to objects tagged wall, and only while moving: it bounces back, then ends
        // the move and chooses a new goal.
        if (isMoving && col.gameObject.tag == "wall")
        {
            GoBack();
            EndMove();
        }
    }

    // エサを目指して動き始める
    private void StartMoveToFood()
    {
        List<GameObject> foodObjList = foodManager.GetFoodObjList();
        float length = 0;
        float minLength = 0;

        // Chooses the food closest to the mouse_pos object rather than to the body's centre, with
        // the first food as the fallback.
        GameObject target = foodObjList[0];

        foreach (GameObject foodObj in foodObjList)
        {
            length = Vector2.Distance(foodObj.transform.position, mousePosObj.transform.position);

            if (minLength == 0 || minLength > length)
            {
                minLength = length;
                target = foodObj;
            }
        }

        goalPos = target.transform.position;

        // ＜ねらい＞
        // 停止後の１点目では少しゆっくりめに回転
        // 該当点で向きを調整したら、そのまままっすぐ進むように
        // 逆方向のときは方向を変えるための直進をさせないようにする
        // ＜やり方＞
        // 目標地点にむけたベクトルを内積で出して向きを調整
        // 後は上記

        float rot = GetTheta();

        LookAtGoalImmediately(GetTheta());

        // Far off course (more than 15 degrees), it brakes so it can turn; otherwise, if the
        // sprite check allows, it gets a fixed push of 15 scaled by size.
        if (Mathf.Abs(rot) > 15)
        {
            DownSpeedFast();
        }
        else if (IsCanAddForwardForce())
        {
            rigidbody2D.velocity = rigidbody2D.velocity * 0.1f;
            rigidbody2D.AddForce(transform.up * 15.0f * GetAddForceMagnification());
        }
    }

    public void FoodEatEnd()
    {
        EndMove();
    }

    /*
     * 終了保存状態取得
    */
    public int GetPlayerType()
    {
        // 0 is returned when nothing is saved, and it is the type Update treats as not yet chosen.
        return PlayerPrefs.GetInt(playerTypeSaveKey, 0);
    }

    /**
     * 終了時状態を保存
    */
    public void SetPlayerType(int typeIndex)
    {
        PlayerPrefs.SetInt(playerTypeSaveKey, typeIndex);
        PlayerPrefs.Save();
    }

    /**
     * 終了時状態をリセット
    */
    public void ResetPlayerType()
    {
        SetPlayerType(0);
    }

    /// <summary>
    /// Only looks up the mouse_pos object, which StartMoveToFood uses as the reference point for
    /// the nearest food, so it must run before food appears.
    /// </summary>
    public void SetPlayerGraphic()
    {
        // 餌を食べる位置を参照用に取得
        mousePosObj = GameObject.Find("mouse_pos");
    }

    /**
     * プレイヤー名取得
    */
    public string GetPlayerName()
    {
        return PlayerPrefs.GetString(playerNameSaveKey, string.Empty);
    }

    /**
     * プレイヤー名を登録
    */
    public void SetPlayerName(string name)
    {
        PlayerPrefs.SetString(playerNameSaveKey, name);
        PlayerPrefs.Save();

        UpdatePlayerNameText();
    }

    private void UpdatePlayerNameText()
    {
        nameText.text = GetPlayerName();
    }

    // 現在角度
    private float GetTheta()
    {
        // Returns the signed angle in degrees from the facing to the goal. Arccos of the
        // normalised dot product gives 0 to 180, and a negative 2D cross product flips the sign.
        // Example: facing up (0,1) with the goal to the left (-1,0), the dot product is 0, giving
        // 90, and the cross product is 1, so the result is +90, a counterclockwise turn.
        Vector2 nowPos = transform.position;
        Vector2 goalPos_ = goalPos;

        Vector2 nowVec = transform.up;
        Vector2 goalVec = goalPos_ - nowPos;

        //内積
        float dot = Vector3.Dot(nowVec, goalVec);
        //2つのベクトルの長さをかけ、その値でdotを割る → cosΘを求める
        float theta = Acosf(dot / (Length(nowVec) * Length(goalVec)));

        // 正負を調べる
        if (nowVec.x * goalVec.y - nowVec.y * goalVec.x < 0.0) { theta = -theta; }

        return theta * 180.0f / (float)System.Math.PI;
    }

    // ベクトルの長さを求める
    private float Length(Vector2 vec) { return Mathf.Sqrt(vec.x * vec.x + vec.y * vec.y); }

    // アークコサイン
    private float Acosf(float a)
    {
        // アークコサインの引き数値が1を超えていたらNaNになる
        if (a < -1) { a = -1; }
        if (a > 1) { a = 1; }
        return Mathf.Acos(a);
    }

    // 前進に加速を入れて良いかどうか
    private bool IsCanAddForwardForce()
    {
        // Forward pushes are allowed only while the displayed child sprite has exactly this name.
        return spriteRenderer.sprite.name == "kumanomi_12";
    }

    private float GetAddForceMagnification()
    {
        // Scale 0.6 gives 0.8 + 0.2 = 1.0; every 3 units of x scale add 1 to the multiplier.
        float scale = 0.8f + transform.localScale.x / 3.0f;
        Debug.Log("GetAddForceMagnification:" + scale);

        return scale;
    }
}
