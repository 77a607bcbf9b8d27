/*
 * Keeps objects circulating in the play area: anything that leaves this trigger is moved to a
 * random point on one edge of a square spanning -11 to 11. ResetEffector gives the AreaEffector2D
 * a random force angle, strength and variation.
 */
using UnityEngine;

public class SubObjectCtrl : MonoBehaviour
{
    Vector2 randPos;
    AreaEffector2D effector;
    float distance = 11;
    void Awake()
    {
        effector = GetComponent<AreaEffector2D>();
    }
    public void ResetEffector()
    {
        effector.forceAngle = UnityEngine.Random.Range(0f, 360f);
        effector.forceMagnitude = UnityEngine.Random.Range(0.01f, 0.05f);
        effector.forceVariation = UnityEngine.Random.Range(0.05f, 0.8f);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // The integer range 0..3 picks the edge; for example case 0 puts the object at y = -11
        // with a random x between -11 and 11.
        switch (Random.Range(0, 4))
        {
            case 0:
                randPos.y = -distance;
                randPos.x = Random.Range(-distance, distance);
                collision.transform.position = randPos;
                break;
            case 1:
                randPos.x = -distance;
                randPos.y = Random.Range(-distance, distance);
                collision.transform.position = randPos;
                break;
            case 2:
                randPos.y = distance;
                randPos.x = Random.Range(-distance, distance);
                collision.transform.position = randPos;
                break;
            case 3:
                randPos.x = distance;
                randPos.y = Random.Range(-distance, distance);
                collision.transform.position = randPos;
                break;
        }
    }
}
