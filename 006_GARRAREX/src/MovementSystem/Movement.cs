using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementSystem
{
	public class Movement : MonoBehaviour
	{
	}
}
