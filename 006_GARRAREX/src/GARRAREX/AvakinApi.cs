using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	public class AvakinApi : MonoBehaviour
	{
	}
}
