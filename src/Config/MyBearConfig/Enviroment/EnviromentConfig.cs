/*
 * Settings of the rooms' own objects (the playroom console).
 */
using UnityEngine;

namespace Config.MyBearConfig.Enviroment
{
    public class EnviromentConfig : ScriptableObject
    {
        public PlayRoom PlayRoom = new PlayRoom();
    }
}
