using Xunit;

// 画面と標準設定 (static) を共有するため、テストは順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]
