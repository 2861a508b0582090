/*
 * Once enabled, polls the attached particle system every half second; when neither it nor its
 * children have live particles, the object is deactivated or destroyed, depending on
 * OnlyDeactivate, and polling stops.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }
    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!this.GetComponent<ParticleSystem>().IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    GameObject.Destroy(this.gameObject);
                }
                break;
            }
        }
    }
}
