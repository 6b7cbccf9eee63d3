using System;

namespace RoadCrossing.Types
{
    /// <summary>
    /// A message a touched block sends: functionName is called on the object tagged targetTag with
    /// functionParameter.
    /// </summary>
    [Serializable]
    public class TouchFunction
    {
        public string targetTag = string.Empty;
        public string functionName = string.Empty;
        public float functionParameter;
    }
}
