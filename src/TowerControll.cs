/*
 * Moves the object back and forth along world z or world x in LateUpdate at GameData.speed units
 * per second, reversing near 4 and -4. SetTowerZMove and SetTowerXMove pick the axis, turning the
 * other one off, and store the current coordinate. Only one axis moves at a time.
 */
using UnityEngine;
using DG.Tweening;

public class TowerControll : MonoBehaviour
{
    private float z;
    private float x;
    private bool moveZ = false;
    private bool moveX = false;
    /// <summary>
    /// Shared by both axes, and not reset by the Set methods.
    /// </summary>
    private bool towardPositive = true;

    public void SetTowerZMove()
    {
        this.z = this.transform.position.z;
        moveZ = true;
        moveX = false;
    }
    public void SetTowerXMove()
    {
        this.x = this.transform.position.x;
        moveX = true;
        moveZ = false;
    }




    private void LateUpdate()
    {
        #region MyRegion
        if (this.moveZ)
        {
           
            // This branch covers the positive half while moving forward. When a step passes 4, the
            // direction flips and the same step is undone. With speed 2 and deltaTime 0.02 the
            // step is 0.04, so z goes from 3.98 to 4.02 and back to 3.98.
            if (this.transform.position.z >= 0 && towardPositive)
            {
                this.transform.Translate(Vector3.forward * Time.deltaTime * GameData.speed, Space.World);
                if (this.transform.position.z > 4)
                {
                    towardPositive = false;
                    this.transform.Translate(-Vector3.forward * Time.deltaTime * GameData.speed, Space.World);
                }
                


            }
            else
                {
                
                // This branch is reached on the negative half, or on the positive half after the
                // flip. It steps in the current direction.
                if (towardPositive)
                {
                    this.transform.Translate(Vector3.forward * Time.deltaTime * GameData.speed, Space.World);
                }
                else { this.transform.Translate(-Vector3.forward * Time.deltaTime * GameData.speed, Space.World); }
                 
                // Passing -4 only flips the direction, with no undo step. The object can sit just
                // below -4 for one frame before moving forward again.
                if (this.transform.position.z < -4)
                {
                    towardPositive = true;
                }

            }
        }
        #endregion



        // Same back-and-forth as the z block; it shares towardPositive, so switching axis carries
        // over the current direction.
        if (this.moveX)
        {

            if (this.transform.position.x >= 0 && towardPositive)
            {
                this.transform.Translate(Vector3.right * Time.deltaTime * GameData.speed, Space.World);
                if (this.transform.position.x > 4)
                {
                    towardPositive = false;
                    this.transform.Translate(-Vector3.right * Time.deltaTime * GameData.speed, Space.World);
                }



            }
            else
            {

                if (towardPositive)
                {
                    this.transform.Translate(Vector3.right* Time.deltaTime * GameData.speed, Space.World);
                }
                else { this.transform.Translate(-Vector3.right * Time.deltaTime * GameData.speed, Space.World); }

                if (this.transform.position.x < -4)
                {
                    towardPositive = true;
                }

            }
        }


    }
}
