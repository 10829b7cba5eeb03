using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brivator
{
	public class AvakinConfig
	{
	}
}
