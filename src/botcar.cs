using UnityEngine;

/// <summary>
/// Bot car that drives along its own forward axis, brakes for obstacles ahead and, after its first
/// collision, only slows down to a stop.
/// </summary>
public class botcar : MonoBehaviour
{
    public float speed; // скорость машины bot
    public float fspeed;
    GameObject roadcreator;
    GameObject CarManager;
    public bool crash;

    // Start is called before the first frame update
    void Start()
    {
        roadcreator = GameObject.Find("roadcreator");
        CarManager = GameObject.Find("CarManager");
        // fspeed is the current speed; speed stays the cruise limit it is clamped to.
        fspeed = speed;
        
        // определение крайней координаты начала генерации дороги
        if (transform.position.x > roadcreator.GetComponent<roadcreator>().botXpos)
        {
            // botXpos holds the largest x reached by any bot, so a bot only ever raises it.
            roadcreator.GetComponent<roadcreator>().botXpos = transform.position.x;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // движение машины
        transform.Translate(Vector3.forward * fspeed * Time.deltaTime);

    }

    /// <summary>
    /// Removes the bot when it is more than 300 units behind roadcreator on x, and also when it is
    /// less than 1 unit behind it or past it.
    /// </summary>
    void FixedUpdate()
    {
        // если отставание бота от машины превышено, удаляем объект
        if ((roadcreator.transform.position.x - transform.position.x) > 300 || (roadcreator.transform.position.x - transform.position.x) <= 1 )       
        { 
            Destroy(gameObject);
        }

        Movecar();
    }

    void Movecar()
    {
        if (!crash)
        {
            // Centre ray plus two rays 1.2 units to either side on world z cover the car's width;
            // each reaches 10 units.
            Ray rayf = new Ray(transform.position, transform.forward);
            Ray raylf = new Ray(transform.position - new Vector3(0, 0, 1.2f), transform.forward);
            Ray rayrf = new Ray(transform.position + new Vector3(0, 0, 1.2f), transform.forward);
            RaycastHit raycastHit;

            // проверка на объекты перед машиной
            // в случае обнаружения объекта - машина будет понижать свою скорость, иначе - увеличивать
            if (Physics.Raycast(rayf, out raycastHit, 10) || Physics.Raycast(raylf, out raycastHit, 10) || Physics.Raycast(rayrf, out raycastHit, 10))
            {
                // Brakes at 19 units/s but accelerates at only 10; in FixedUpdate deltaTime is the
                // fixed step, so 0.02 s removes 0.38 per step.
                fspeed = Mathf.Clamp(fspeed - 19 * Time.deltaTime, 0, speed);
            }
            else
            {
                fspeed = Mathf.MoveTowards(fspeed, speed, 10 * Time.deltaTime);
            }


            // определение крайней координаты начала генерации дороги
            if (transform.position.x > roadcreator.GetComponent<roadcreator>().botXpos)
            {
                roadcreator.GetComponent<roadcreator>().botXpos = transform.position.x;
            }


        }
        else
        {
            // A crashed bot no longer looks ahead or raises botXpos.
            fspeed = Mathf.Clamp(fspeed - 19 * Time.deltaTime, 0, speed);
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        // проверка столкновения - если столкновение достаточно сильное, отнимаем у игрока жизнь
        if (!crash && !CarManager.GetComponent<CarManager>().crash)
        {
            if ((collision.relativeVelocity.magnitude > 15)) 
            {
                CarManager.GetComponent<CarManager>().lives = CarManager.GetComponent<CarManager>().lives - 1;
                CarManager.GetComponent<CarManager>().timefromcrash = Time.time;
                CarManager.GetComponent<CarManager>().crash = true;
            }      
        }
        // Any contact, however soft, marks the bot as crashed for good.
        crash = true;
    }

}
