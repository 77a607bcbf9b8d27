using UnityEngine;

namespace TELDATRA
{
    [RequireComponent(typeof(LineRenderer))] //make sure it is added to empty gameobject as LineRenderer
    public class GunLaserSight : GunComponent
    {

        private LayerMask mask;  //what will be effected by raycast distance calculation
        private LineRenderer lineRenderer;
        public float Range = 5.0f;


        public void Awake()
        {
            // Every layer except Default blocks the laser.
            mask = ~(1 << LayerMask.NameToLayer("Default"));  // Layer mask takes advatage of Physics 2D raycast calculates
            lineRenderer = GetComponent<LineRenderer>();
            if (!lineRenderer)
            {
                Debug.LogError("Please ensure laser script is attached to an object with a line renderer");
            }
            // Point 1 lies along local Y, the same direction as the transform.up raycast.
            lineRenderer.SetPosition(1, new Vector3(0, Range, 0));  //Range long vector line
            lineRenderer.enabled = false;    //the line object is disables in gun 
        }


        private void Update()
        {
            // Raycasts run only while the gun is picked up and the line is shown.
            if (lineRenderer.enabled)  //show on shown on gun in the game
            {
                //raycast to check if there is objects in laser sight path
                RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up, Range, mask);
                if (hit.collider)
                {
                    // Shortens the line to the first hit. With Range 5 and a hit at 2.3, the line
                    // is 2.3 long.
                    lineRenderer.SetPosition(1, new Vector3(0, hit.distance, 0)); // modify path length if there a obstacle
                }
                else
                {
                    lineRenderer.SetPosition(1, new Vector3(0, Range, 0));  //Full Range path if no obstacle
                }
            }
        }



        public override void OnPickup()
        {
            lineRenderer.enabled = true;
        }

        public override void OnDrop()
        {
            lineRenderer.enabled = false;
        }
    }
}
