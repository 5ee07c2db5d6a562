// 被using引用但没有类型的命名空间
namespace Assets.Scripts.Tools { }
namespace Assets.Scripts_Chapter_One.Tools { }
namespace Assets.Scripts_Chapter_One.Data.Cache { }
namespace Assets.Scripts_Chapter_One.Panel { }
namespace Assets.Scripts_Chapter_One.Flow { }
namespace Assets.Scripts_Chapter_One.Flow.InputStartNode { }
namespace Assets.Scripts_Chapter_One.Data.Info.Analyzer { }
namespace Assets.Scripts_Chapter_One.GameUI.GameSpecialEffectPanel { }
namespace selneRo.Ui { }
namespace selneRo.DataStruct.Remote { }
namespace selneRo.Project.Assets.Scripts.Global { }
namespace selneRo.Project.Assets.Scripts.GameLogic { }
