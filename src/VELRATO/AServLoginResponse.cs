/*
 * Login response payload in which success defaults to false and newsflash to null until they are
 * set, alongside user and score data.
 */
using System;
using VELRATO.JSON;
using IQ;

namespace VELRATO
{
    public class AServLoginResponse : AServData
    {
        public bool success = false;
        public Player user;
        public int weeklyresetin;
        public int previousteamscore;
        public Object newsflash = null;
    }
}
