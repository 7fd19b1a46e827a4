//任务目标种类：配置表第 3 列写数字，数值即完成后获得的活跃度
public enum TaskGoalType
{
}
