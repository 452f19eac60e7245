/*
 * Operation kinds grouped in blocks of ten: 10 desktop login, 20s teacher answers, 30s homework,
 * 40s single titles, 50 gift, 60 daily exercise.
 */
using Math.Shared;
using System;

namespace Math.Shared.Model
{
    public enum CodeOperationType
    {
        None = 0,
        DesktopLogin = 10,

        TeacherViewAnswer = 20,
        TeacherViewListAnswer = 21,

        StudentDoHomework = 30,
        StudentDoHomeworkWithAnswer = 31,

        StudentOneTitleWithAnswer = 40,
        StudentOneTitle = 41,

        StudentGift=50,

        StudentDailyExercise = 60,
        
        /// <summary>
        /// Listed last but valued 11, so numerically it sits right after DesktopLogin.
        /// </summary>
        Video = 11,
    }
}
