/*
 * Serializable plain data holder pairing two vectors, dir and from, with a float Acc.
 */
using System;
using UnityEngine;
using Boo.Lang;

    [Serializable]
    public class AIBullet
    {
        public AIBullet()
        {
        }

        public Vector3 dir;

        public Vector3 from;

        public float Acc;
    }
