using System;
using Xamarin.Forms;

namespace Math.Shared.Model
{
    /// <summary>
    /// Numbers start at 101, and 107 is skipped, so ClassAdminResult is 108. Renumbering breaks
    /// matching against values received.
    /// </summary>
    public enum ImMessageSubType
    {
        Homework=101,
        HintStudent=102,//提醒未布置作业的学生
        AccountStop = 103,//账户被冻结
        AccountActive = 104,//账户被激活
        StudentReport=105,//学生班级日报表
        ClassAdmin=106,//提交班级管理审批
        ClassAdminResult = 108,// 班级管理审批结果
        PurchaseResult=109,//购买结果通知
        CommonMessage=110,//通用消息
        ClassUpgrade =111,//班级升级的系统通知 由 admin 负责发送
        ClassStudentUpdate =112 //提醒用户退出或激活老师端，刷新班级学生人数 服务器发
    }
    public enum ImMessageType
    {
        Server=10
    }
}
