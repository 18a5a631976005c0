using UnityEngine;

// Base of the services that Service keeps, one component of each type on the Service object.
public class CSingleton : MonoBehaviour
{
}
