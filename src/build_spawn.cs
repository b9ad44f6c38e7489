/*
 * Each physics step, while this spawner is under 200 units ahead of the object named car along x,
 * it places one random building prefab and moves itself forward along x by that prefab's size.
 */
using UnityEngine;

public class build_spawn : MonoBehaviour
{
    GameObject car;
    GameObject building;
    public GameObject[] buildings;
    float dist;
    public int side;

    void Start()
    {
        car = GameObject.Find("car");
    }

    void FixedUpdate()
    {
        dist = transform.position.x - car.transform.position.x;
        if (dist < 200)
        {
            Create_buildings();
        }

    }

    void Create_buildings()
    {
        building = Instantiate(buildings[Random.Range(0, buildings.Length)], transform);
        // Side 0 turns the building to 90 degrees and side 1 to -90.
        building.transform.localRotation = Quaternion.Euler(0f, 90 - 180*side, 0f);
        building.transform.localPosition = new Vector3(building.GetComponent<prefab_size>().size / 2, 0, 0);
        building.transform.parent = null;
        transform.position = new Vector3(transform.position.x + building.GetComponent<prefab_size>().size, 0, transform.position.z);
    }
}
