/*
 * Authorization modes, plus string and float callback delegates declared alongside them.
 */
using UnityEngine;
internal enum AuthMode : int {
    invalid = 0,
    login = 1,
    pass = 2,
    login_pass = 3,
    register = 4,
    authoriz = 5,
    empty = 6
}
internal delegate void StringCallback(string str);
internal delegate void FloatCallback(float f);
